/*
 * Exposes an ASMX web service through which a registered partner validates, creates, confirms or
 * cancels offline transport-card top-ups and queries card balances. Each web method first logs the
 * request with the password masked and keeps the returned sequence. It then authenticates through
 * Autenticacao and calls the business class only when that returns Sucesso. It fills a nested
 * *_Ret object and finally logs the response with the same sequence, so request and response rows
 * pair up. Exceptions raised inside the try become Retorno_nao_catalogado plus the exception
 * message, and result codes travel as ints taken from DomCodigoRetorno.
 */
using ObroLor.Parceiro.Classes;
using static ObroLor.Parceiro.Classes.Dominio;
using System;
using System.Configuration;
using System.Web;
using System.Web.Services;


namespace ObroLor.Parceiro
{
    [WebService(Namespace = "http://www.transporte.example/recargaoffline")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class RecargaParceiro : System.Web.Services.WebService
    {
        /// <summary>
        /// Every Log call receives this mask in place of the caller's senha, so the real password
        /// reaches only autenticarUsuario.
        /// </summary>
        private const string senhaOculta = "********";

        /// <summary>
        /// The setting is read again on each access and parsed with Convert.ToInt16. A value
        /// outside -32768..32767 throws OverflowException, and a missing key throws
        /// NullReferenceException on ToString. It is only read inside the try blocks of the
        /// Realizar methods, so either failure comes back as Retorno_nao_catalogado.
        /// </summary>
        private int idEmpresa
        {
            get
            {
                return Convert.ToInt16(ConfigurationManager.AppSettings["idEmpresa"].ToString());
            }
        }

        /// <summary>
        /// Validates a top-up for a card number given as a string. Holder name, card type and
        /// min/max amounts reach the caller only when both authentication and validation return
        /// Sucesso.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de validar a solicitação de uma recarga offline de cartão transporte de um parceiro previamente cadastrado.")]
        public ValidarRecarga_Ret ValidarRecarga(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, int canal)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            // The request is logged with the server's DateTime.Now, not the caller's dataHora. The
            // sequence returned here is passed to the response log at the end so both rows can be
            // matched.
            decimal sequence = log.gerarLogRequestValidacao(usuario, senhaOculta, uuid, DateTime.Now, numeroCartao, canal);

            DomCodigoRetorno codigo;
            // These defaults are passed by ref and overwritten by the calls that succeed.
            // idPortador is filled by validation, but only the Realizar methods forward it
            // anywhere.
            int idUsuario = 0, idParceiro = 0;
            decimal idPortador = 0;
            string NomePortador = string.Empty;
            decimal valorMin = 0, valorMax = 0;
            DomTipoCartao tipoCartao = DomTipoCartao.COMUM;
            // Optional members stay null unless assigned, so a failed authentication or validation
            // returns only code, uuid and time.
            var retorno = new ValidarRecarga_Ret { };
            try
            {
                Autenticacao autenticacao = new Autenticacao();
                // codigo ends up holding the first failing step's code. If authentication fails,
                // validation never runs and its code is what the caller sees.
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);

                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    Validacao validacao = new Validacao();
                    codigo = validacao.validarRecarga(idParceiro, idUsuario, uuid, numeroCartao, dataHora, canal, ref idPortador, ref NomePortador, ref valorMin, ref valorMax, ref tipoCartao);
                }

                retorno.uuid_Ret = uuid;
                // GetHashCode turns the DomCodigoRetorno value into the int carried by codigo_Ret.
                retorno.codigo_Ret = codigo.GetHashCode();

                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    retorno.tipoCartao_Ret = tipoCartao.GetHashCode();
                    retorno.nomePortadorCartao_Ret = NomePortador;
                    retorno.valorMinRec_Ret = valorMin;
                    retorno.valorMaxRec_Ret = valorMax;
                }

                // The response time is taken after all database calls, so it is later than the
                // logged request time.
                retorno.dataHora_Ret = DateTime.Now;
            }
            catch (Exception ex)
            {
                // Any exception from authentication, validation or response assembly lands here.
                // The caller gets Retorno_nao_catalogado and the raw exception message in
                // msgOriginal_Ret.
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                retorno.msgOriginal_Ret = ex.Message;
            }

            // This runs outside the try, on both the success and exception paths. Empty holder
            // names and messages are logged as null rather than as empty strings, and an exception
            // thrown by this call propagates to the SOAP caller.
            log.gerarLogResponseValidacao(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, retorno.tipoCartao_Ret, !string.IsNullOrEmpty(retorno.nomePortadorCartao_Ret) ? retorno.nomePortadorCartao_Ret : null, retorno.valorMinRec_Ret, retorno.valorMaxRec_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;
        }

        /// <summary>
        /// Same flow as ValidarRecarga, but the card is given as a decimal number. The
        /// validarRecarga overload that takes it also yields codExtCartao.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de validar a solicitação de uma recarga offline de cartão transporte de um parceiro previamente cadastrado. ")]
        public ValidarRecarga2_Ret ValidarRecarga2(string usuario, string senha, string uuid, DateTime dataHora, decimal numeroIntCartao, int canal)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            // The request log takes the card as a string, so numeroIntCartao is written in its
            // ToString form.
            decimal sequence = log.gerarLogRequestValidacao(usuario, senhaOculta, uuid, DateTime.Now, numeroIntCartao.ToString(), canal);

            DomCodigoRetorno codigo;
            int idUsuario = 0, idParceiro = 0;
            decimal idPortador = 0;
            string NomePortador = string.Empty;
            decimal valorMin = 0, valorMax = 0;
            DomTipoCartao tipoCartao = DomTipoCartao.COMUM;

            // Stays empty unless validarRecarga fills it. It is copied to the response only on
            // Sucesso.
            string codExtCartao = string.Empty;

            var retorno = new ValidarRecarga2_Ret { };
            try
            {
                Autenticacao autenticacao = new Autenticacao();
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);

                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    Validacao validacao = new Validacao();
                    // This overload differs from the string one by the decimal card number and the
                    // extra ref codExtCartao.
                    codigo = validacao.validarRecarga(idParceiro,
                                                      idUsuario,
                                                      uuid,
                                                      numeroIntCartao,
                                                      dataHora,
                                                      canal, ref idPortador, ref NomePortador, ref valorMin, ref valorMax, ref tipoCartao, ref codExtCartao);
                }

                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = codigo.GetHashCode();

                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    retorno.tipoCartao_Ret = tipoCartao.GetHashCode();
                    retorno.nomePortadorCartao_Ret = NomePortador;
                    retorno.valorMinRec_Ret = valorMin;
                    retorno.valorMaxRec_Ret = valorMax;

                    retorno.codExtCartao_Ret = codExtCartao;
                }

                retorno.dataHora_Ret = DateTime.Now;
            }
            catch (Exception ex)
            {
                // The catch mirrors ValidarRecarga, so codExtCartao_Ret stays null after an
                // exception.
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                retorno.msgOriginal_Ret = ex.Message;
            }

            log.gerarLogResponseValidacao(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, retorno.tipoCartao_Ret, !string.IsNullOrEmpty(retorno.nomePortadorCartao_Ret) ? retorno.nomePortadorCartao_Ret : null, retorno.valorMinRec_Ret, retorno.valorMaxRec_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;
        }

        /// <summary>
        /// Creates a top-up by re-authenticating and re-validating the card in the same request.
        /// The min/max limits and idPortador handed to realizarRecarga therefore come from this
        /// call's validation, not from an earlier ValidarRecarga.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de criar a recarga, porém ainda não liberada para o usuário recarregar seu cartão.")]
        public RealizarRecarga_Ret RealizarRecarga(string usuario, string senha, string uuid, DateTime dataHora, decimal valorRecarga, string numeroCartao, int canal)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            decimal sequence = log.gerarLogRequestRealizacao(usuario, senhaOculta, uuid, DateTime.Now, valorRecarga, numeroCartao, canal);

            Autenticacao autenticacao = new Autenticacao();
            DomCodigoRetorno codigo;
            int idUsuario = 0, idParceiro = 0;

            decimal idPortador = 0;
            string NomePortador = string.Empty;
            decimal valorMin = 0, valorMax = 0;
            DomTipoCartao tipoCartao = DomTipoCartao.COMUM;

            var retorno = new RealizarRecarga_Ret { };

            // Step marker reported by the catch: 0 until authentication returns, then -1, -2
            // during validation, -3 after it and -4 once realizarRecarga starts. It is passed by
            // ref, so realizarRecarga can set its own values. For example, a database error inside
            // validarRecarga yields a message ending in " Passo: -2".
            int passo = 0;
            try
            {
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);
                passo = -1;
                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    passo = -2;
                    Validacao validacao = new Validacao();
                    codigo = validacao.validarRecarga(idParceiro, idUsuario, uuid, numeroCartao, dataHora, canal, ref idPortador, ref NomePortador, ref valorMin, ref valorMax, ref tipoCartao);
                    passo = -3;

                    if (codigo == DomCodigoRetorno.Sucesso)
                    {
                        passo = -4;
                        Realizacao realizacao = new Realizacao();
                        // Note the argument order: valorMax comes before valorMin. The dinheiro
                        // argument is fixed at 0 here, while RealizarRecarga2 forwards the
                        // caller's value.
                        codigo = realizacao.realizarRecarga(idParceiro, idUsuario, idEmpresa, uuid, numeroCartao, dataHora, canal, valorRecarga, valorMax, valorMin, idPortador, 0, ref passo);
                    }
                }

                // Only code, uuid and time are returned. ConfirmarRecarga later refers to the
                // recharge by uuid together with the authenticated partner.
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = codigo.GetHashCode();
            }
            catch (Exception ex)
            {
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                // The passo value is appended so the caller and the response log show how far the
                // flow got before failing.
                retorno.msgOriginal_Ret = ex.Message + " Passo: " + passo.ToString();
            }

            log.gerarLogResponseRealizacao(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;
        }

        /// <summary>
        /// Identical to RealizarRecarga except that the caller's dinheiro is forwarded to
        /// realizarRecarga instead of 0. It shares RealizarRecarga_Ret as its response type.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de criar a recarga, porém ainda não liberada para o usuário recarregar seu cartão.")]
        public RealizarRecarga_Ret RealizarRecarga2(string usuario, string senha, string uuid, DateTime dataHora, decimal valorRecarga, string numeroCartao, int canal, int dinheiro)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            // The request log has no dinheiro field, so rows from RealizarRecarga and
            // RealizarRecarga2 look the same.
            decimal sequence = log.gerarLogRequestRealizacao(usuario, senhaOculta, uuid, DateTime.Now, valorRecarga, numeroCartao, canal);

            Autenticacao autenticacao = new Autenticacao();
            DomCodigoRetorno codigo;
            int idUsuario = 0, idParceiro = 0;

            decimal idPortador = 0;
            string NomePortador = string.Empty;
            decimal valorMin = 0, valorMax = 0;
            DomTipoCartao tipoCartao = DomTipoCartao.COMUM;

            var retorno = new RealizarRecarga_Ret { };

            // Same step markers as RealizarRecarga: 0, -1, -2, -3, -4, or whatever realizarRecarga
            // sets through the ref.
            int passo = 0;
            try
            {
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);
                passo = -1;
                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    passo = -2;
                    Validacao validacao = new Validacao();
                    codigo = validacao.validarRecarga(idParceiro, idUsuario, uuid, numeroCartao, dataHora, canal, ref idPortador, ref NomePortador, ref valorMin, ref valorMax, ref tipoCartao);
                    passo = -3;

                    if (codigo == DomCodigoRetorno.Sucesso)
                    {
                        passo = -4;

                        Realizacao realizacao = new Realizacao();

                        codigo = realizacao.realizarRecarga(idParceiro, idUsuario, idEmpresa, uuid, numeroCartao, dataHora, canal, valorRecarga, valorMax, valorMin, idPortador, dinheiro, ref passo);
                    }
                }

                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = codigo.GetHashCode();
            }
            catch (Exception ex)
            {
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                retorno.msgOriginal_Ret = ex.Message + " Passo: " + passo.ToString();
            }

            log.gerarLogResponseRealizacao(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;
        }

        /// <summary>
        /// Confirms or cancels a previously created recharge. acao and motivoCancelar pass
        /// unchanged to confirmarRecarga, which gets idParceiro and uuid but not idUsuario.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de confirmar/disponibilizar ou cancelar a recarga.")]
        public ConfirmarRecarga_Ret ConfirmarRecarga(string usuario, string senha, string uuid, DateTime dataHora, int acao, int motivoCancelar)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            // acao and motivoCancelar are logged with the request, so a cancellation reason is
            // recorded even when authentication fails.
            decimal sequence = log.gerarLogRequestConfirmacao(usuario, senhaOculta, uuid, DateTime.Now, acao, motivoCancelar);

            Autenticacao autenticacao = new Autenticacao();
            DomCodigoRetorno codigo;
            int idUsuario = 0, idParceiro = 0;

            var retorno = new ConfirmarRecarga_Ret { };
            try
            {
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);

                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    Confirmacao confirmacao = new Confirmacao();
                    codigo = confirmacao.confirmarRecarga(idParceiro, uuid, dataHora, acao, motivoCancelar);
                }

                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = codigo.GetHashCode();
            }
            catch (Exception ex)
            {
                // The failure path matches the other methods: unlike the Realizar methods, there
                // is no step marker in the message.
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                retorno.msgOriginal_Ret = ex.Message;
            }

            log.gerarLogResponseConfirmacao(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;
        }

        /// <summary>
        /// Returns a card's balance for the given idAplicacao. Neither idAplicacao nor the balance
        /// itself is written to the logs.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de consultar o saldo de um cartão.")]
        public ConsultarSaldo_Ret ConsultarSaldo(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, int idAplicacao, int canal)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            decimal sequence = log.gerarLogRequestConsultaSaldo(usuario, senhaOculta, uuid, DateTime.Now, numeroCartao, canal);

            Autenticacao autenticacao = new Autenticacao();
            DomCodigoRetorno codigo;
            int idUsuario = 0, idParceiro = 0;

            decimal saldo = 0;
            // saldo starts at 0 and dataHoraSaldo at the current time. Both are copied into the
            // response even when authentication fails, so a failed login returns saldo 0 and the
            // current time rather than nulls.
            DateTime dataHoraSaldo = DateTime.Now;

            var retorno = new ConsultarSaldo_Ret { };
            try
            {
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);
                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    ConsultaSaldo consultaSaldo = new ConsultaSaldo();
                    codigo = consultaSaldo.consultarSaldo(numeroCartao, idAplicacao, ref saldo, ref dataHoraSaldo);

                }

                // This runs whatever code the lookup returned; the caller must check codigo_Ret
                // before trusting the balance.
                retorno.valorsaldo_Ret = saldo;
                retorno.dataHoraSaldo_Ret = dataHoraSaldo;
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = codigo.GetHashCode();
            }
            catch (Exception ex)
            {
                // After an exception, valorsaldo_Ret and dataHoraSaldo_Ret stay null, unlike the
                // failed-login case.
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                retorno.msgOriginal_Ret = ex.Message;
            }

            log.gerarLogResponseConsultaSaldo(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;
        }

        /// <summary>
        /// Same as ConsultarSaldo, but the card is looked up with a cpf instead of idAplicacao. A
        /// second, nullable VT balance and its time are also returned.
        /// </summary>
        [WebMethod(Description = "Método com objetivo de consultar o saldo de um cartão.")]
        public ConsultarSaldoCPF_Ret ConsultarSaldoCPF(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, string cpf, int canal)
        {
            ObroLor.Parceiro.Classes.Log log = new ObroLor.Parceiro.Classes.Log();
            // The cpf is not part of the request log, which uses the same call as ConsultarSaldo.
            decimal sequence = log.gerarLogRequestConsultaSaldo(usuario, senhaOculta, uuid, DateTime.Now, numeroCartao, canal);

            Autenticacao autenticacao = new Autenticacao();
            DomCodigoRetorno codigo;
            int idUsuario = 0, idParceiro = 0;

            decimal saldo = 0;
            // The VT values start as null and stay null unless consultarSaldoCPF assigns them.
            // This lets the response tell "no VT balance" apart from a zero balance.
            decimal? saldoVT = null;
            DateTime dataHoraSaldo = DateTime.Now;
            DateTime? dataHoraSaldoVT = null;

            var retorno = new ConsultarSaldoCPF_Ret { };
            try
            {
                codigo = autenticacao.autenticarUsuario(usuario, senha, dataHora, ref idUsuario, ref idParceiro);
                if (codigo == DomCodigoRetorno.Sucesso)
                {
                    ConsultaSaldo consultaSaldo = new ConsultaSaldo();
                    codigo = consultaSaldo.consultarSaldoCPF(numeroCartao, cpf, ref saldo, ref dataHoraSaldo, ref saldoVT, ref dataHoraSaldoVT);
                }

                retorno.valorsaldo_Ret = saldo;
                retorno.dataHoraSaldo_Ret = dataHoraSaldo;
                
                // A null VT balance or time stays null in the response. The main balance still
                // falls back to 0 and the current time, as in ConsultarSaldo.
                if(saldoVT.HasValue)
                    retorno.valorsaldoVT_Ret = saldoVT.Value;
                else
                    retorno.valorsaldoVT_Ret = null;
                
                if(dataHoraSaldoVT.HasValue)
                    retorno.dataHoraSaldoVT_Ret = dataHoraSaldoVT.Value;
                else
                    retorno.dataHoraSaldoVT_Ret = null;

                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = codigo.GetHashCode();
            }
            catch (Exception ex)
            {
                // An exception here leaves all four balance members null.
                retorno.dataHora_Ret = DateTime.Now;
                retorno.uuid_Ret = uuid;
                retorno.codigo_Ret = DomCodigoRetorno.Retorno_nao_catalogado.GetHashCode();
                retorno.msgOriginal_Ret = ex.Message;
            }

            log.gerarLogResponseConsultaSaldo(usuario, senhaOculta, retorno.uuid_Ret, retorno.dataHora_Ret, retorno.codigo_Ret, !string.IsNullOrEmpty(retorno.msgOriginal_Ret) ? retorno.msgOriginal_Ret : null, sequence);

            return retorno;

        }

        /// <summary>
        /// SOAP response of ValidarRecarga. The nullable members are filled only on Sucesso, and
        /// msgOriginal_Ret only after an exception.
        /// </summary>
        public class ValidarRecarga_Ret
        {
            public int codigo_Ret { get; set; }
            public DateTime dataHora_Ret { get; set; }
            public string uuid_Ret { get; set; }
            /// <summary>
            /// Holds the int obtained from DomTipoCartao through GetHashCode.
            /// </summary>
            public int? tipoCartao_Ret { get; set; }
            public string nomePortadorCartao_Ret { get; set; }
            public decimal? valorMinRec_Ret { get; set; }
            public decimal? valorMaxRec_Ret { get; set; }
            public string msgOriginal_Ret { get; set; }
        }

        /// <summary>
        /// Matches ValidarRecarga_Ret plus codExtCartao_Ret, which is set only on Sucesso.
        /// </summary>
        public class ValidarRecarga2_Ret
        {
            public int codigo_Ret { get; set; }
            public DateTime dataHora_Ret { get; set; }
            public string uuid_Ret { get; set; }

            public string codExtCartao_Ret { get; set; }

            public int? tipoCartao_Ret { get; set; }
            public string nomePortadorCartao_Ret { get; set; }
            public decimal? valorMinRec_Ret { get; set; }
            public decimal? valorMaxRec_Ret { get; set; }
            public string msgOriginal_Ret { get; set; }
        }

        /// <summary>
        /// Shared by RealizarRecarga and RealizarRecarga2. On failure, msgOriginal_Ret ends with "
        /// Passo: " and the step marker.
        /// </summary>
        public class RealizarRecarga_Ret
        {
            public int codigo_Ret { get; set; }
            public DateTime dataHora_Ret { get; set; }
            public string uuid_Ret { get; set; }
            public string msgOriginal_Ret { get; set; }
        }

        /// <summary>
        /// msgOriginal_Ret is set only when confirmation threw; an ordinary rejection shows only in
        /// codigo_Ret.
        /// </summary>
        public class ConfirmarRecarga_Ret
        {
            public int codigo_Ret { get; set; }
            public DateTime dataHora_Ret { get; set; }
            public string uuid_Ret { get; set; }
            public string msgOriginal_Ret { get; set; }
        }

        /// <summary>
        /// The balance members are nullable, but they are non-null on every path that finishes the
        /// try block.
        /// </summary>
        public class ConsultarSaldo_Ret
        {
            public int codigo_Ret { get; set; }
            public DateTime dataHora_Ret { get; set; }
            public string uuid_Ret { get; set; }
            public decimal? valorsaldo_Ret { get; set; }
            public DateTime? dataHoraSaldo_Ret { get; set; }
            public string msgOriginal_Ret { get; set; }
        }

        /// <summary>
        /// Extends ConsultarSaldo_Ret with the VT balance and its timestamp, both left null when
        /// the lookup provides none.
        /// </summary>
        public class ConsultarSaldoCPF_Ret
        {
            public int codigo_Ret { get; set; }
            public DateTime dataHora_Ret { get; set; }
            public string uuid_Ret { get; set; }
            public decimal? valorsaldo_Ret { get; set; }
            public DateTime? dataHoraSaldo_Ret { get; set; }
            public decimal? valorsaldoVT_Ret { get; set; }
            public DateTime? dataHoraSaldoVT_Ret { get; set; }
            public string msgOriginal_Ret { get; set; }
        }

    }
}
