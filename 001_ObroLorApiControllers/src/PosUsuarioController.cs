/*
 * Exposes HTTP endpoints that list, fetch, register, update and delete users identified by CPF or
 * CNPJ, and that manage a per-user token used for account activation and password recovery. Each
 * write runs between UnitOfWork.BeginTransaction and Commit, and the early exits that follow a
 * BeginTransaction call Rollback before returning. Repository lookups report a missing user as a
 * model whose UsuarioId is 0, not as null. Registration and both token-regeneration endpoints text
 * the token to the user's phone after committing, and AlterarSenha and ValidarToken compare a
 * submitted token with the stored one.
 */
using ObroLor.Data.Models;
using ObroLor.Utils;
using System;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
  
    public class PosUsuarioController : BaseController
    {
        /// <summary>
        /// Projects the model onto six fields, so any other property, Token included, is left out
        /// of every response built here.
        /// </summary>
        private dynamic GetData(PosUsuarioModel model)
        {
            return new
            {
                model.UsuarioId,
                model.Nome,
                model.CPFCNPJ,
                model.Email,
                model.Celular,
                model.Ativo
            };
        }

        [HttpGet]
        public IHttpActionResult Get()
        {
            var lst = UnitOfWork.PosUsuarioRepository.Get();
            return Ok(lst);
        }

        [HttpGet]
        public IHttpActionResult Get(int usuarioId)
        {
            var model = UnitOfWork.PosUsuarioRepository.Find(usuarioId);
            // A missing user shows up here as UsuarioId 0.
            if (model.UsuarioId == 0)
            {
                return BadRequest("Usuário não encontrado.");
            }
            return Ok(GetData(model));
        }

        [HttpPost]
        public IHttpActionResult Inserir(PosUsuarioModel model)
        {
            // && binds tighter than ||, so this fails on null, or on a value of 11 characters or
            // fewer that is not a valid CPF; for example, a 14-character value skips the CPF check
            // and goes to the CNPJ check below, which therefore never sees null.
            if (model.CPFCNPJ == null || model.CPFCNPJ.Length <= 11 && !Validation.ValidarCPF(model.CPFCNPJ))
            {
                return BadRequest("CPF informado é inválido.");
            }
            if (model.CPFCNPJ.Length > 11 && !Validation.ValidarCnpj(model.CPFCNPJ))
            {
                return BadRequest("CNPJ informado é inválido.");
            }
            var usuarioExiste = UnitOfWork.PosUsuarioRepository.ExistCpfCnpj(model.CPFCNPJ);
            if (usuarioExiste.UsuarioId != 0)
            {
                // Exactly 11 characters gets the CPF message; any other length gets the CNPJ
                // message.
                if (model.CPFCNPJ.Length == 11)
                {
                    return BadRequest("Já existe um usuário cadastrado com o CPF informado.");
                }
                else
                {
                    return BadRequest("Já existe um usuário cadastrado com o CNPJ informado.");
                }
            }

            UnitOfWork.BeginTransaction();

            // The id is taken from the sequence inside the open transaction, before the insert
            // that uses it.
            model.UsuarioId = UnitOfWork.PosUsuarioRepository.GetNewSequence();

            UnitOfWork.PosUsuarioRepository.Inserir(model);
            UnitOfWork.Commit();
            // Runs only after Commit, so the record exists before the text goes out; the message
            // id joins UsuarioId and a 14-digit timestamp, such as 42_ followed by yyyyMMddHHmmss.
            UnitOfWorkAPI.ZenviaAPI.SendSMS($"{model.UsuarioId}_{DateTime.Now.ToString("yyyyMMddHHmmss")}", "Recarga Fácil - Ativação de conta", $"Para ativação de sua conta no aplicativo Recarga Fácil utilize o código {model.Token}.", model.Celular);
            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult Alterar(PosUsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            UnitOfWork.PosUsuarioRepository.Alterar(model);
            UnitOfWork.Commit();

            // Echoes the submitted model, not a reloaded row.
            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult Deletar(PosUsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            UnitOfWork.PosUsuarioRepository.Deletar(model);
            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult AlterarSenha(PosUsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            // Each early return below rolls back first, so no transaction stays open.
            var posUsuario = UnitOfWork.PosUsuarioRepository.ExistCpfCnpj(model.CPFCNPJ);
            if (posUsuario.UsuarioId == 0)
            {
                UnitOfWork.Rollback();
                return BadRequest("Usuário não encontrado");
            }

            // The password changes only when the submitted token equals the one stored for that
            // CPF or CNPJ.
            if (posUsuario.Token != model.Token)
            {
                UnitOfWork.Rollback();
                return BadRequest("Operação inválida");
            }

            UnitOfWork.PosUsuarioRepository.AlterarSenha(model);

            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult AlterarTokenAtivacao(PosUsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            // Replaces the request model with the stored record, so AlterarToken, the SMS and the
            // response all use the stored UsuarioId, Celular and Token.
            model = UnitOfWork.PosUsuarioRepository.ExistCpfCnpj(model.CPFCNPJ);
            if (model.UsuarioId == 0)
            {
                UnitOfWork.Rollback();
                return BadRequest("Usuário não encontrado");
            }

            UnitOfWork.PosUsuarioRepository.AlterarToken(model);

            UnitOfWork.Commit();
            UnitOfWorkAPI.ZenviaAPI.SendSMS($"{model.UsuarioId}_{DateTime.Now.ToString("yyyyMMddHHmmss")}", "Recarga Fácil - Reenvio", $"Para ativação de sua conta no aplicativo Recarga Fácil utilize o código {model.Token}.", model.Celular);
            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult AlterarTokenRecuperacao(PosUsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            model = UnitOfWork.PosUsuarioRepository.ExistCpfCnpj(model.CPFCNPJ);
            if (model.UsuarioId == 0)
            {
                UnitOfWork.Rollback();
                return BadRequest("Usuário não encontrado");
            }

            // Same steps as activation resend; only the SMS wording differs.
            UnitOfWork.PosUsuarioRepository.AlterarToken(model);

            UnitOfWork.Commit();
            UnitOfWorkAPI.ZenviaAPI.SendSMS($"{model.UsuarioId}_{DateTime.Now.ToString("yyyyMMddHHmmss")}", "Recarga Fácil - Recuperação de Senha", $"Para recuperar sua senha no aplicativo Recarga Fácil utilize o código {model.Token}.", model.Celular);
            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult ValidarToken(PosUsuarioModel model)
        {
            UnitOfWork.BeginTransaction();

            var posUsuario = UnitOfWork.PosUsuarioRepository.ExistCpfCnpj(model.CPFCNPJ);
            // Rolled back straight after the read, because nothing is written; the checks below
            // run with no transaction open.
            UnitOfWork.Rollback();
            if (posUsuario.UsuarioId == 0)
                return BadRequest("Usuário não encontrado");

            if (posUsuario.Token != model.Token)
                return BadRequest("Código de Recuperação inválido");

            // Projects the submitted model, not the stored record.
            return Ok(GetData(model));
        }
    }
}
