/*
 * Client for the Pix QR service. ObterClient builds a new HttpClient per call with the bearer
 * token from settings. QrCodeImediate creates a charge, and QrCodePaidToResponse fetches a charge
 * by integration id. Both send non-success replies through TratarErro, which turns them into
 * BigPagException before any body is read as a result.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObroLor.Integration.BigPag.Contracts;
using ObroLor.Integration.BigPag.Models;

namespace ObroLor.Integration.BigPag
{
    public class BigPagApi : IBigPagApi
    {
        /// <summary>
        /// The settings are read on each access. A missing key throws NullReferenceException from
        /// .ToString().
        /// </summary>
        private string _url => ConfigurationManager.AppSettings["bigpag_restapi"].ToString();
        private string _token => ConfigurationManager.AppSettings["bigpag_token"].ToString();
        private string _webhookUrl => ConfigurationManager.AppSettings["bigpag_webhook_url"].ToString();

        /// <summary>
        /// The caller owns and disposes the client. Relative paths such as "qrcode" resolve against
        /// bigpag_restapi, where a missing trailing slash drops its last segment.
        /// </summary>
        private HttpClient ObterClient()
        {
            var client = new HttpClient { BaseAddress = new Uri(_url) };
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
            return client;
        }

        /// <summary>
        /// Creates a charge for the device; for example, 15 minutes is sent as 900.
        /// </summary>
        public async Task<QrCodeImediateResponse> QrCodeImediate(string numeroSerial, decimal valor, int expirarEmMinutos)
        {
            // Pix expiry travels in seconds.
            var request = new QrCodeImediateResquest
            {
                deviceSerialNumber = numeroSerial,
                value = valor,
                expiration = expirarEmMinutos * 60,
                webhookUrl = _webhookUrl
            };

            using (HttpClient client = ObterClient())
            {
                HttpResponseMessage response = await client.PostAsJsonAsync("qrcode", request);
                await TratarErro(response);
                return await response.Content.ReadAsAsync<QrCodeImediateResponse>();
            }
        }

        public async Task<bool> QrCodePaid(QrCodePaidRequest request)
        {
            QrCodePaidResponse response = await QrCodePaidToResponse(request);
            // Returns true only when data is present and its status is exactly "PAID"
            // (case-sensitive). A missing data value gives false.
            return response.data?.status == "PAID";
        }

        public async Task<QrCodePaidResponse> QrCodePaidToResponse(QrCodePaidRequest request)
        {
            using (HttpClient client = ObterClient())
            {
                // Escaping keeps characters such as '/' or '?' in the id from changing the path. A
                // null integration_id makes EscapeDataString throw.
                HttpResponseMessage response = await client.GetAsync("qrcode/" + Uri.EscapeDataString(request.integration_id));
                await TratarErro(response);
                return await response.Content.ReadAsAsync<QrCodePaidResponse>();
            }
        }

        /// <summary>
        /// Parses the error body as BigPagErrorResponse. If the body is not JSON or has no title,
        /// it builds one from the status and body, so a 502 with body "Bad Gateway" becomes title
        /// "BigPag 502 Bad Gateway" with status 502.
        /// </summary>
        private async Task TratarErro(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) return;

            string corpo = await response.Content.ReadAsStringAsync();
            BigPagErrorResponse erro = null;
            try { erro = JsonConvert.DeserializeObject<BigPagErrorResponse>(corpo); } catch (JsonException) { }
            if (erro?.title == null)
                erro = new BigPagErrorResponse { title = $"BigPag {(int)response.StatusCode} {corpo}", status = (int)response.StatusCode };
            throw new BigPagException(erro);
        }
    }
}
