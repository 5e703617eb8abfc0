using System.Threading.Tasks;
using ObroLor.Integration.BigPag.Models;

namespace ObroLor.Integration.BigPag.Contracts
{
    public interface IBigPagApi
    {
        /// <summary>
        /// Creates an instant-payment QR code for the device that expires after the given minutes and
        /// reports payment to the webhook URL of the settings.
        /// </summary>
        Task<QrCodeImediateResponse> QrCodeImediate(string numeroSerial, decimal valor, int expirarEmMinutos);
        Task<bool> QrCodePaid(QrCodePaidRequest request);
        Task<QrCodePaidResponse> QrCodePaidToResponse(QrCodePaidRequest request);
    }
}
