/*
 * Receives Pix payment callbacks without user authentication and forwards them to the matching
 * ATM. Pix finds the stored Pix record by the payload's integration_id and sends a
 * ValidarRecebimentoPix notification to that record's device serial. It does not change the
 * record's Situacao, which ConfirmarRecebimentoQrCodePix sets after asking BigPag directly. The
 * payload classes mirror the callback JSON, with object-typed fields that accept any JSON value.
 */
using ObroLor.Api.Controllers;
using ObroLor.Data;
using ObroLor.Data.Models;
using ObroLor.Integration;
using ObroLor.Integration.Notificacao.Model;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using System;
using System.Threading.Tasks;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    [AllowAnonymous]
    public class WebhookController : BaseController
    {
        #region Exception|Error
        /// <summary>
        /// Partner exceptions keep their own code, and every other failure is logged and answered
        /// with 999.
        /// </summary>
        private IHttpActionResult TratarException(Exception ex)
        {
            if (ex is ObroLor.Integration.RecargaParceiro.Exceptions.RecargaParceiroException)
            {
                var erroCode = (ex as ObroLor.Integration.RecargaParceiro.Exceptions.RecargaParceiroException).Code;
                return Ok(new Response(erroCode, ex.Message, ex.Data));
            }
            else
            {
                SalvarLog(ex);
                return Ok(new Response(999, ex.Message, ex.Data));
            }
        }
        #endregion

        [HttpPost]
        public async Task<IHttpActionResult> Pix([FromBody] WebhookPix webhookPix)
        {
            try
            {
                var transacaoPix =  UnitOfWork.AtmTransacaoPixRepository.GetByIntegrationId(webhookPix.integration_id);
                // A zero AtmTransacao_Id on the returned record means no match, answered with 107
                // inside HTTP 200.
                if (transacaoPix.AtmTransacao_Id == Decimal.Zero)
                {
                    return Ok(new Response(107, "Transação pix não encontrada"));
                }
                // The notification goes to the serial stored with the Pix record, not to the
                // payload's device_serial_number.
                await UnitOfWorkAPI.NotificacaoApi.Notificar(transacaoPix.NumeroSerial, NotificacaoTipo.ValidarRecebimentoPix);
                return Ok(new Response(0, "Sucesso."));
            }
            catch (System.Exception ex)
            {
                return TratarException(ex);
            }
            
        }
    }

    /// <summary>
    /// This is the top-level callback body, and of its fields only integration_id is read here. The
    /// data field carries the payment details and the payer.
    /// </summary>
    public class WebhookPix
    {
        public string id { get; set; }
        public string version { get; set; }
        public string _object { get; set; }
        public string date { get; set; }
        public WebhookPixData data { get; set; }
        public bool test { get; set; }
        public string integration_id { get; set; }
        public object device_serial_number { get; set; }
        public int provider { get; set; }
    }

    /// <summary>
    /// These are the payment details, with value held as a float and status fields typed as object.
    /// </summary>
    public class WebhookPixData
    {
        public string id { get; set; }
        public object status { get; set; }
        public object status_description { get; set; }
        public string integration_id { get; set; }
        public float value { get; set; }
        public string end2end_id { get; set; }
        public object receipt_file_url { get; set; }
        public string txid { get; set; }
        public string pix_key { get; set; }
        public WebhookPixPayer payer { get; set; }
    }

    public class WebhookPixPayer
    {
        public string name { get; set; }
        public string document { get; set; }
        public string account_type { get; set; }
        public string account { get; set; }
        public string account_digit { get; set; }
        public string agency { get; set; }
        public WebhookPixBank bank { get; set; }
    }

    public class WebhookPixBank
    {
        public string name { get; set; }
        public string code { get; set; }
        public object ispb { get; set; }
    }
}
