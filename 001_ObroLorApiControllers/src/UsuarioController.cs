/*
 * Exposes HTTP actions for user accounts: reading the caller's profile and system parameters,
 * checking a CPF, registering, editing, and the token flows for activation and password recovery.
 * Write actions open a transaction on UnitOfWork, call UsuarioRepository, then commit;
 * registration and both token reissue actions then send the token by SMS through UnitOfWorkAPI.
 * Successful responses, except GetParametros, go through GetData, and several actions blank the
 * token and contact fields before that projection. SMTP, minimum boleto value and cart card count
 * are read from AppSettings on every property access, not cached.
 */
using ObroLor.Utils.Utils;
using System;
using System.Configuration;
using System.Text;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class UsuarioController : BaseController
    {
        string _Smtp
        {
            get
            {
                return ConfigurationManager.AppSettings["smtp"].ToString();
            }
        }
        int _SmtpPort
        {
            get
            {
                // int.Parse throws if the setting is absent or not an integer, so a bad config
                // surfaces on first use, not at startup.
                return int.Parse(ConfigurationManager.AppSettings["smtp_port"].ToString());
            }
        }
        string _Email
        {
            get
            {
                return ConfigurationManager.AppSettings["smtp_email"].ToString();
            }
        }
        string _Senha
        {
            get
            {
                return ConfigurationManager.AppSettings["smtp_senha"].ToString();
            }
        }

        decimal _ValorMinimoBoleto
        {
            get
            {
                // decimal.Parse follows the current culture, so whether "10.50" or "10,50" parses
                // as ten and a half depends on the server's culture.
                return decimal.Parse(ConfigurationManager.AppSettings["valorMinimoBoleto"].ToString());
            }
        }

        int _QuantidadeCartaoCarrinho
        {
            get
            {
                return int.Parse(ConfigurationManager.AppSettings["quantidadeCartaoCarrinho"].ToString());
            }
        }
        #region Metodos privados

        /// <summary>
        /// Projects exactly these ten fields into an anonymous object, so any other UsuarioModel
        /// property is left out of the serialized response.
        /// </summary>
        dynamic GetData(ObroLor.Data.Models.UsuarioModel model)
        {
            return new
            {
                model.UsuarioId,
                model.CPF,
                model.Nome,
                model.Sexo,
                model.DataNascimento,
                model.Email,
                model.Celular,
                model.Token,
                model.Ativo,
                model.Termo
            };
        }

        void Email(string destinatario, string assunto, string mensagem, string token)
        {
            Email email = new Email(_Email, _Senha, _Smtp, _SmtpPort);

            StringBuilder html = new StringBuilder();

            // With mensagem "Seu código" and token "1234" the body becomes "<html><body><p>Seu
            // código</p><h1>1234</h1></body></html>".
            html.AppendFormat("<html><body><p>{0}</p>", mensagem);
            html.AppendFormat("<h1>{0}</h1></body></html>", token);


            email.Enviar(destinatario,
                        assunto,
                        html.ToString(),
                        true);
        }

        #endregion


        #region Metodos de accesso

        [HttpGet, Authorize]
        public IHttpActionResult Get()
        {
            // UsuarioId is the property inherited from BaseController; a result with UsuarioId 0
            // is treated as no such user.
            var model = UnitOfWork.UsuarioRepository.Find(this.UsuarioId);

            if (model.UsuarioId == 0)
                return BadRequest("Usuário não encontrado.");

            return Ok(GetData(model));
        }

        /// <summary>
        /// Recupera parametros de validação/exibição do sistema.
        /// <para>1. Valor mínimo para compras em boleto</para>
        /// <para>2. Quantidade de Cartões no carrinho</para>
        /// </summary>
        [HttpGet, Authorize]
        public IHttpActionResult GetParametros()
        {
            return Ok(new {
                ValorMinimoBoleto = _ValorMinimoBoleto,
                QuantidadeCartoesCarrinho = _QuantidadeCartaoCarrinho
            });
        }

        [HttpGet]
        public IHttpActionResult Exist(string cpf)
        {
            // The returned fields are cleared so this unauthenticated lookup reveals only id, CPF,
            // name, sex, active flag and terms; an unknown CPF yields UsuarioId 0, as the check in
            // Post relies on.
            var model = UnitOfWork.UsuarioRepository.ExistCpf(cpf);
            model.Token = model.Email = model.Celular = null;
            model.DataNascimento = null;

            return Ok(GetData(model));
        }

        [HttpPost]
        public IHttpActionResult Post(ObroLor.Data.Models.UsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            // Uniqueness is checked in order CPF, e-mail, phone; the first duplicate found decides
            // the error message.
            if (UnitOfWork.UsuarioRepository.ExistCpf(model.CPF).UsuarioId != 0)
                return BadRequest("Já existe uma conta cadastrada com o CPF informado.");

            if (UnitOfWork.UsuarioRepository.ExistEmail(model.Email).UsuarioId != 0)
                return BadRequest("Já existe uma conta cadastrada com o E-mail informado.");

            if (UnitOfWork.UsuarioRepository.ExistCelular(model.Celular).UsuarioId != 0)
                return BadRequest("Já existe uma conta cadastrado com o Celular informado.");

            // The id is taken from the repository sequence before Insert, so the SMS and response
            // below can use it.
            model.UsuarioId = UnitOfWork.UsuarioRepository.GetNewSequence();

            UnitOfWork.UsuarioRepository.Insert(model);

            UnitOfWork.Commit();

            // Sent only after Commit so the code in the message is already stored; the first
            // argument joins the id and a timestamp, e.g. user 42 gives "42_" followed by
            // yyyyMMddHHmmss.
            UnitOfWorkAPI.ZenviaAPI.SendSMS(string.Format("{0}_{1}", model.UsuarioId, DateTime.Now.ToString("yyyyMMddHHmmss")),
                                            "Recarga Fácil - Ativação de conta",
                                            $"Para ativação de sua conta no aplicativo Recarga Fácil utilize o código {model.Token}.",
                                            model.Celular);
            // Cleared so the code reaches the user only by SMS, not in the HTTP response.
            model.Token = null;

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult Put(ObroLor.Data.Models.UsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            // The body's id is overwritten with the caller's, so the update can only target the
            // current user.
            model.UsuarioId = UsuarioId;

            UnitOfWork.UsuarioRepository.Update(model);

            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult UpdatePassword(string cpf, ObroLor.Data.Models.UsuarioModel model)
        {
            model.CPF = cpf;

            // IsNullOrEmpty short-circuits, so empty tokens are rejected without a lookup;
            // otherwise the token must equal the one stored for this CPF, checked before any
            // transaction opens.
            if (string.IsNullOrEmpty(model.Token) || model.Token != UnitOfWork.UsuarioRepository.ExistCpf(cpf).Token)
                return BadRequest("Código de recuperação inválido.");

            UnitOfWork.BeginTransaction();

            UnitOfWork.UsuarioRepository.UpdatePassword(model);

            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult UpdateTokenAtivacao(string cpf, ObroLor.Data.Models.UsuarioModel model)
        {
            model.CPF = cpf;

            UnitOfWork.BeginTransaction();

            // The request body is discarded and replaced by the stored record, so only the cpf
            // route value drives the update.
            model = UnitOfWork.UsuarioRepository.ExistCpf(cpf);

            UnitOfWork.UsuarioRepository.UpdateToken(model);

            UnitOfWork.Commit();

            // Sends model.Token as it stands after UpdateToken.
            UnitOfWorkAPI.ZenviaAPI.SendSMS(string.Format("{0}_{1}", model.UsuarioId, DateTime.Now.ToString("yyyyMMddHHmmss")),
                                            "Recarga Fácil - Reenvio",
                                            $"Para ativação de sua conta no aplicativo Recarga Fácil utilize o código {model.Token}.",
                                            model.Celular);
            model.Token = model.Email = model.Celular = null;
            model.DataNascimento = null;

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult UpdateTokenRecuperacao(string cpf, ObroLor.Data.Models.UsuarioModel model)
        {
            model.CPF = cpf;

            UnitOfWork.BeginTransaction();

            // Same sequence as UpdateTokenAtivacao; only the SMS subject and text differ.
            model = UnitOfWork.UsuarioRepository.ExistCpf(cpf);

            UnitOfWork.UsuarioRepository.UpdateToken(model);

            UnitOfWork.Commit();

            UnitOfWorkAPI.ZenviaAPI.SendSMS(string.Format("{0}_{1}", model.UsuarioId, DateTime.Now.ToString("yyyyMMddHHmmss")),
                                            "Recarga Fácil - Recuperação de Senha",
                                            $"Para recuperar sua senha no aplicativo Recarga Fácil utilize o código {model.Token}.",
                                            model.Celular);
            model.Token = model.Email = model.Celular = null;
            model.DataNascimento = null;

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult UpdateActive(string cpf, ObroLor.Data.Models.UsuarioModel model)
        {
            model.CPF = cpf;

            // Same token rule as UpdatePassword; activation proceeds only when the submitted code
            // matches the stored one.
            if (string.IsNullOrEmpty(model.Token) || model.Token != UnitOfWork.UsuarioRepository.ExistCpf(cpf).Token)
                return BadRequest("Código de ativação inválido.");

            UnitOfWork.BeginTransaction();

            UnitOfWork.UsuarioRepository.UpdateActive(model);

            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        #endregion
    }
}
