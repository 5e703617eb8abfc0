/*
 * Tracks paper-roll use on an ATM and the two-step roll change. Each action first loads the ATM's
 * roll settings through GetAtmConfiguracoesBobina. RegistrarImpressao adds a printed item's size
 * to the print counter, and once a configured share of the roll is used it sends a single email
 * and SMS alert. GerarTokenBobina checks the roll-change password and stores a token, which
 * TrocarBobina must present before the change is recorded. Validation failures answer code 102
 * inside an HTTP 200 response.
 */
using ObroLor.Data;
using ObroLor.Data.Models;
using ObroLor.Data.Repository;
using ObroLor.Integration;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class ImpressaoController : BaseController
    {
        /// <summary>
        /// The new counter is committed in its own transaction before the alert is considered, so
        /// it stays saved even if the alert step throws.
        /// </summary>
        [HttpPost, Authorize]
        public IHttpActionResult RegistrarImpressao([FromBody] RegistrarImpressaoRequest request)
        {
            if (request.AtmId == 0) return Ok(new Response(102, "Id do ATM não encontrado"));
            else if (request.ImpressaoRelatorio == 0) return Ok(new Response(102, "Id da Impressão não encontrado"));

            try
            {
                var atm = UnitOfWork.AtmRepository.GetAtmConfiguracoesBobina(request.AtmId);
                if (atm == null) return Ok(new Response(102, "ATM não encontrado"));
                // A zero alert percentage turns tracking off for this ATM: the call reports
                // success without touching the counter.
                if (atm.PercentualAlertaBobina == 0) return Ok(new Response(0, "Sucesso.", true));

                var impressao = UnitOfWork.AtmImpressaoRepository.Find(request.ImpressaoRelatorio);
                if (impressao == null) return Ok(new Response(102, "IMPRESSÃO não encontrado"));

                int ImpressaoTotal_DBAdd = atm.ContImpressao + impressao.Tamanho;

                UnitOfWork.BeginTransaction();
                UnitOfWork.AtmRepository.UpdateImpressao(atm.Atm_Id, ImpressaoTotal_DBAdd);
                UnitOfWork.Commit();


                // This is the alert threshold in print units. For example, TamanhoBobina 5000 and
                // PercentualAlertaBobina 80 give round(400000 / 100.0) = 4000, so the alert fires
                // once the total reaches 4000.
                var tamanhoAlerta = (int)Math.Round((atm.TamanhoBobina * atm.PercentualAlertaBobina) / (double)100);
                // AlertaBobina1 records that the alert was already sent, so later prints past the
                // threshold do not notify again.
                if (ImpressaoTotal_DBAdd >= tamanhoAlerta && !atm.AlertaBobina1)
                {
                    var mensagem = "Atenção: Bobina acabando - " + atm.Nome;
                    Notificar(atm.SuporteEmail, atm.SuporteCelular, mensagem, mensagem);

                    // Notificar logs each failed send instead of throwing, so the flag is saved
                    // even when an email or SMS fails.
                    UnitOfWork.BeginTransaction();
                    UnitOfWork.AtmRepository.UpdateAlertaBobina1(atm.Atm_Id);
                    UnitOfWork.Commit();
                }

                return Ok(new Response(0, "Sucesso.", true));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// This is step one of a roll change. The value that matched SenhaTrocaBobina is written as
        /// TokenBobina.
        /// </summary>
        [HttpPost, Authorize]
        public IHttpActionResult GerarTokenBobina([FromBody] GerarTokenBobinaRequest request)
        {
            if (request.AtmId == 0) return Ok(new Response(102, "Id do ATM não encontrado"));
            else if (string.IsNullOrWhiteSpace(request.Senha)) return Ok(new Response(102, "Senha não encontrado"));

            try
            {
                var atm = UnitOfWork.AtmRepository.GetAtmConfiguracoesBobina(request.AtmId);
                if (atm == null) return Ok(new Response(102, "ATM não encontrado"));
                if(atm.SenhaTrocaBobina != request.Senha) return Ok(new Response(102, "Senha inválida"));

                string token = atm.SenhaTrocaBobina;
                UnitOfWork.BeginTransaction();
                UnitOfWork.AtmRepository.UpdateTokenBobina(atm.Atm_Id, token);
                UnitOfWork.Commit();


                return Ok(new Response(0, "Sucesso.", true));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// This is step two: the change is recorded only when the request token equals the stored
        /// TokenBobina.
        /// </summary>
        [HttpPost, Authorize]
        public IHttpActionResult TrocarBobina([FromBody] ResetarBobinaRequest request)
        {
            if (request.AtmId == 0) return Ok(new Response(102, "Id do ATM não encontrado"));


            try
            {
                var atm = UnitOfWork.AtmRepository.GetAtmConfiguracoesBobina(request.AtmId);
                if (atm == null) return Ok(new Response(102, "ATM não encontrado"));
                // A null stored token rejects every request, so GerarTokenBobina must have run for
                // this ATM first.
                if(atm.TokenBobina == null || atm.TokenBobina != request.Token) return Ok(new Response(102, "Token inválido"));


                UnitOfWork.BeginTransaction();
                UnitOfWork.AtmRepository.UpdateTrocaBobina(atm.Atm_Id);
                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", true));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Sends the same text to every entry in two semicolon-separated lists. A null or empty
        /// list is skipped, and each send is wrapped separately, so one failure is logged without
        /// stopping the rest.
        /// </summary>
        private void Notificar(string emails, string celulares, string titulo, string mensagem)
        {
            if (!string.IsNullOrEmpty(emails))
            {
                var destinatarios = new string[] { emails };
                // A value without ';' is a single recipient, while "a;b" yields two.
                if (emails.Contains(";")) destinatarios = emails.Split(';');

                foreach (var d in destinatarios)
                {
                    try
                    {
                        EnviarEmail(d, titulo, mensagem, null);
                    }
                    catch (Exception ex)
                    {
                        SalvarLog(ex);
                    }
                }
            }

            if (!string.IsNullOrEmpty(celulares))
            {
                var destinatarios = new string[] { celulares };
                if (celulares.Contains(";")) destinatarios = celulares.Split(';');

                foreach (var c in destinatarios)
                {
                    try
                    {
                        UnitOfWorkAPI.ZenviaAPI.SendSMS(Guid.NewGuid().ToString(), titulo, mensagem, c);
                    }
                    catch (Exception ex)
                    {
                        SalvarLog(ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Omitted ids bind as 0, which every action rejects.
    /// </summary>
    public class RegistrarImpressaoRequest
    {
        public int AtmId { get; set; }
        public int ImpressaoRelatorio { get; set; }
    }

    public class GerarTokenBobinaRequest
    {
        public int AtmId { get; set; }
        public string Senha { get; set; }
    }

    public class ResetarBobinaRequest
    {
        public int AtmId { get; set; }
        public string Token { get; set; }
    }
}
