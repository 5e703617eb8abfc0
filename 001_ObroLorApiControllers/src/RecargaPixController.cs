/*
 * Creates Pix QR-code charges for ATM transactions through the BigPag API and later checks whether
 * they were paid. GerarQrCodePix requests an immediate QR code for the transaction's ValPix,
 * stores an AtmTransacaoPix row in the AguardandoPagamento state, and returns the image and
 * identifiers. ConfirmarRecebimentoQrCodePix finds that row by transaction id, asks BigPag whether
 * it was paid, and stores Pago or NaoPago. Both actions turn exceptions into coded Response
 * objects through the local TratarException.
 */
using ObroLor.Api.Controllers;
using ObroLor.Data;
using ObroLor.Data.Models;
using ObroLor.Data.Repository;
using ObroLor.Integration.BigPag;
using ObroLor.Integration.BigPag.Models;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using ObroLor.Utils;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    [Authorize]
    public class RecargaPixController : BaseController
    {
        /// <summary>
        /// Gives the QR-code lifetime in minutes, read from the bigpag_expira_em_minutos app
        /// setting on every access. A missing or non-numeric value yields 3.
        /// </summary>
        int _expiraEmMinutos
        {
            get 
            {
                if(int.TryParse(ConfigurationManager.AppSettings["bigpag_expira_em_minutos"], out int expiraEmMinutos)) return expiraEmMinutos;
                return 3;
            }
        }

        #region Exception|Error
        /// <summary>
        /// Every failure is answered with HTTP 200. Partner exceptions keep their own code, BigPag
        /// errors return 999 with the provider's title and full error body, and anything else is
        /// logged and returned as 999 with its message.
        /// </summary>
        private IHttpActionResult TratarException(Exception ex)
        {
            if (ex is RecargaParceiroException)
            {
                return Ok(new Response((ex as ObroLor.Integration.RecargaParceiro.Exceptions.RecargaParceiroException).Code, ex.Message, ex.Data));
            }
            else if (ex is BigPagException)
            {
                var bigPagException = ex as BigPagException;
                return Ok(new Response(999, bigPagException.BigPagErrorResponse.title, bigPagException.BigPagErrorResponse));
            }
            else
            {
                SalvarLog(ex);
                return Ok(new Response(999, ex.Message, ex.Data));
            }
        }
        #endregion

        [HttpPost]
        public async Task<IHttpActionResult> GerarQrCodePix([FromBody] GerarQrCodePix gerarQrCodePix)
        {
            try
            {
                var transacao = UnitOfWork.AtmTransacaoRepository.Find(gerarQrCodePix.AtmTransacao_Id);
                // A record whose id is zero is taken to mean the transaction does not exist.
                if (transacao.AtmTransacao_Id == Decimal.Zero)
                {
                    return Ok(new Response(107, $"Transação não encontrada"));
                }

                // BigPag receives the request's device serial, the Pix amount and the configured
                // lifetime. Its integration_id and txid are kept so the payment can be queried
                // later.
                QrCodeImediateResponse qrcode = await UnitOfWorkAPI.BigPagApi.QrCodeImediate(gerarQrCodePix.NumeroSerial, transacao.ValPix, _expiraEmMinutos);

                // The new row's key is taken from a repository sequence before the insert.
                Decimal id = UnitOfWork.AtmTransacaoPixRepository.GetNewSequence();

                var transacaoPix = new AtmTransacaoPixModel()
                {
                    AtmTransacaoPix_Id = id,
                    AtmTransacao_Id = gerarQrCodePix.AtmTransacao_Id,
                    NumeroSerial = gerarQrCodePix.NumeroSerial,
                    Integracao_Id = qrcode.integration_id,
                    Tx_Id = qrcode.txid,
                    Situacao = AtmTransacaoPixSituacao.AguardandoPagamento,
                    Valor = transacao.ValPix
                };

                UnitOfWork.AtmTransacaoPixRepository.Insert(transacaoPix);
                // The row is saved before responding, so the confirmation call can find it by
                // AtmTransacao_Id.
                UnitOfWork.Commit();

                // The ATM gets the QR image as base64, plus the lifetime, identifiers and amount.
                var retorno = new
                {
                    TransacaoPixBase64 = qrcode.image_base64,
                    TransacaoPixExpiraEmMinutos = _expiraEmMinutos,
                    TransacaoPixIntegrationId = qrcode.integration_id,
                    TransacaoPixTxId = qrcode.txid,
                    TransacaoPixValor = transacaoPix.Valor 
                };

                return Ok(new Response(0, "Sucesso.", retorno));
            }
            catch (System.Exception ex)
            {
                return TratarException(ex);
            }
        }
        
        [HttpPost]
        public async Task<IHttpActionResult> ConfirmarRecebimentoQrCodePix([FromBody] ConfirmarRecebimentoQrCode confirmarRecebimentoQrCode)
        {
            try
            {
                var transacaoPix = UnitOfWork.AtmTransacaoPixRepository.GetByAtmTransacaoId(confirmarRecebimentoQrCode.AtmTransacao_Id);
                if (transacaoPix.AtmTransacaoPix_Id == Decimal.Zero)
                {
                    return Ok(new Response(107, $"Transação pix não encontrada"));
                }
                // BigPag is queried with the serial, integration_id and txid stored when the QR
                // code was created.
                bool qrCodePaid = await UnitOfWorkAPI.BigPagApi.QrCodePaid(new QrCodePaidRequest() { device_serial_number = transacaoPix.NumeroSerial, integration_id = transacaoPix.Integracao_Id, txid = transacaoPix.Tx_Id });

                // The outcome is saved in both cases, so an unpaid check replaces
                // AguardandoPagamento with NaoPago before code 107 is returned.
                transacaoPix.Situacao = qrCodePaid ? AtmTransacaoPixSituacao.Pago : AtmTransacaoPixSituacao.NaoPago;
                UnitOfWork.AtmTransacaoPixRepository.Update(transacaoPix);
                UnitOfWork.Commit();
                if (!qrCodePaid) return Ok(new Response(107, $"Pagamento não realizado"));

                // On success, the updated Pix record itself is the response data.
                return Ok(new Response(0, "Sucesso.", transacaoPix));
            }
            catch (System.Exception ex)
            {
                return TratarException(ex);
            }
        }

    }

    public class GerarQrCodePix
    {
        public decimal AtmTransacao_Id { get; set; }
        public string NumeroSerial { get; set; }
    }
    public class ConfirmarRecebimentoQrCode
    {
        public decimal AtmTransacao_Id { get; set; }
        public string NumeroSerial { get; set; }
    }
}
