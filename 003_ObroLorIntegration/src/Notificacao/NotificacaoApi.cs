/*
 * Sends a notification for a serial number to an HTTP REST service whose address and key come from
 * app settings. Notificar gets a new HttpClient from ObterClient, sends a GET built from the
 * NotificacaoApiConstraint template, and throws NotificacaoApiException on any non-success status
 * without reading the body.
 */
using ObroLor.Integration.Notificacao.Contracts;
using ObroLor.Integration.Notificacao.Exceptions;
using ObroLor.Integration.Notificacao.Model;
using ObroLor.Utils;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ObroLor.Integration.Notificacao
{
    public class NotificacaoApi : INotificacaoApi
    {
        /// <summary>
        /// Read again on every access; a missing key gives null, and ToString then throws
        /// NullReferenceException.
        /// </summary>
        private string _url => ConfigurationManager.AppSettings["notificacao_restapi"].ToString();
        private string _token => ConfigurationManager.AppSettings["notificacao_token"].ToString();

        private HttpClient ObterClient()
        {
            // This is a process-wide setting, and it is reapplied each time a client is created.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

            var client = new HttpClient
            {
                BaseAddress = new Uri(_url)
            };

            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.TryAddWithoutValidation("ApiKey", _token);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        public async Task Notificar(string numeroSerial, NotificacaoTipo notificacaoTipo)
        {
            using (HttpClient client = ObterClient())
            {
                // Example: serial "A1" with a type whose value is 2 gives
                // "Notificacao?numeroSerial=A1&mensagem=2", resolved against BaseAddress.
                HttpResponseMessage response = await client.GetAsync(String.Format(NotificacaoApiConstraint.ENVIAR_NOTIFICACAO, numeroSerial, (int)notificacaoTipo));

                if (!response.IsSuccessStatusCode)
                    throw new NotificacaoApiException("Ocorreu um erro ao comunicar com a api Notificação");
            }
        }
    }
}
