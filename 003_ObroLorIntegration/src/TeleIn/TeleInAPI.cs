using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;

namespace ObroLor.Integration.TeleIn
{
    public class TeleInAPI : Contracts.ITeleInAPI
    {
        private String ConsultaOperadoraURL => ConfigurationManager.AppSettings["telein_url"].ToString();

        /// <summary>
        /// Looks up a phone number's carrier. It returns null when the reply is empty or has no Numero, and any
        /// network or JSON error propagates to the caller.
        /// </summary>
        public Models.Telefone GetOperadora(String fone)
        {
            Models.Telefone result = null;

            var uri = String.Format(ConsultaOperadoraURL, "YOUR_TELEIN_API_KEY", fone);

            using (WebClient wc = new WebClient())
            {
                var json = wc.DownloadString(uri);
                result = JsonConvert.DeserializeObject<Models.Telefone>(json);
            }

            if (result?.Numero == null)
                return null;
            else
                return result;
        }
    }
}
