/*
 * Wraps a remote card service's HTTP endpoints. Each method opens its own HttpClient, appends an
 * operation name and query string to urlBase, and blocks on the request. It then requires a
 * success status and deserializes the body with Json.NET into a model, a bool or an array.
 * IncluirRecibo is the only call that posts a body; the others are GETs with query parameters. The
 * only state shared across calls is urlBase and the process-wide ServicePointManager settings made
 * in the constructor.
 */
using Newtonsoft.Json;
using ObroLor.Integration.CuiabaCard.Contracts;
using ObroLor.Integration.CuiabaCard.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;

namespace ObroLor.Integration.CuiabaCard
{
    public class CuiabaCardAPI : ICuiabaCardAPI
    {
        /// <summary>
        /// Every endpoint URL is this base followed directly by the operation name, e.g. urlBase +
        /// "GetRecharges", so the trailing slash is what separates the two.
        /// </summary>
        private readonly string urlBase = "https://203.0.113.10:8090/v1/Card/";

        public CuiabaCardAPI()
        {
            // ServicePointManager is process-wide, so this protocol choice also applies to other
            // connections in the application that go through it.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) =>
                sslPolicyErrors == SslPolicyErrors.None || IsApiHost(sender);
        }

        private bool IsApiHost(object sender)
        {
            var request = sender as HttpWebRequest;
            return request != null && string.Equals(request.RequestUri.Host, new Uri(urlBase).Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looks up a card by its external number, which is appended to the query string exactly as
        /// the caller passes it.
        /// </summary>
        public CartaoModel GetCardByExternalNumber(string externalNumber)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The Accept header asks for text/plain, but the body is parsed as JSON below,
                    // so the service's reply must be JSON whatever its declared type.
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    string url = urlBase + "GetCardByExternalNumber?externalNumber=" + externalNumber;

                    // .Result blocks the calling thread until the response arrives; a failed
                    // request surfaces here as an AggregateException and goes to the catch.
                    HttpResponseMessage response = client.GetAsync(url).Result;
                    // A status outside 2xx throws HttpRequestException, so only successful bodies
                    // reach deserialization.
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    // JSON keys bind to CartaoModel properties by name; a body of JSON null
                    // returns null rather than throwing.
                    return JsonConvert.DeserializeObject<CartaoModel>(content);
                }
                catch (Exception ex)
                {
                    // Network, status and JSON errors all reach the caller as a plain Exception
                    // carrying the original message; every method below repeats this pattern.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Same request flow as GetCardByExternalNumber, against the internal-number endpoint and
        /// returning the same CartaoModel type.
        /// </summary>
        public CartaoModel GetCardByInternalNumber(string internalNumber)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    string url = urlBase + "GetCardByInternalNumber?internalNumber=" + internalNumber;

                    HttpResponseMessage response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<CartaoModel>(content);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the user record for a card's external number, as the same CardUserModel type
        /// that CartaoModel.cardUser holds.
        /// </summary>
        public CardUserModel GetCardUserByExternalNumber(string externalNumber)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    string url = urlBase + "GetCardUserByExternalNumber?externalNumber=" + externalNumber;

                    HttpResponseMessage response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<CardUserModel>(content);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fetches one recharge, identified by the pair of transaction number and product code.
        /// </summary>
        public RecargaCuiabaCardModel GetRecarga(decimal ptm_trannbr, decimal pd_code)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    // string.Format writes the decimals with the current culture; a whole value
                    // such as 12345 appears in the query as 12345.
                    string url = urlBase + string.Format("GetRecarga?ptm_trannbr={0}&pd_code={1}", ptm_trannbr, pd_code);

                    HttpResponseMessage response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<RecargaCuiabaCardModel>(content);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Asks whether the recharge for this pair has already been used; the body must be a bare
        /// JSON true or false to deserialize into bool.
        /// </summary>
        public bool GetRecargaJaUtilizada(decimal ptm_trannbr, decimal pd_code)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    string url = urlBase + string.Format("GetRecargaJaUtilizada?ptm_trannbr={0}&pd_code={1}", ptm_trannbr, pd_code);

                    HttpResponseMessage response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<bool>(content);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the sixteen arguments one-to-one into same-named ReciboModel properties, posts
        /// that object and returns the service's boolean reply.
        /// </summary>
        public bool IncluirRecibo(decimal idrecibo, decimal idterminal, int iss_id, int cd_id, decimal crd_snr,
            int pp_code, int qtd_dias, decimal valor, int origem, DateTime datarecarga, DateTime datavalidold, DateTime datavalidnew, decimal usr_id, decimal ci_id, int app_id, decimal ciapp_seqnbr)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    ReciboModel recibo = new ReciboModel
                    {
                        idrecibo = idrecibo,
                        idterminal = idterminal,
                        iss_id = iss_id,
                        cd_id = cd_id,
                        crd_snr = crd_snr,
                        pp_code = pp_code,
                        qtd_dias = qtd_dias,
                        valor = valor,
                        datarecarga = datarecarga,
                        datavalidold = datavalidold,
                        datavalidnew = datavalidnew,
                        usr_id = usr_id,
                        ci_id = ci_id,
                        app_id = app_id,
                        ciapp_seqnbr = ciapp_seqnbr,
                        origem = origem
                    };

                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    string url = urlBase + "IncluirRecibo";

                    // PostAsJsonAsync serializes recibo as the JSON request body, so the
                    // ReciboModel property names become the keys the service receives.
                    HttpResponseMessage response = client.PostAsJsonAsync(url, recibo).Result;
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<bool>(content);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the recharge catalogue; a JSON null body yields null instead of an empty array,
        /// so callers need to check before iterating.
        /// </summary>
        public RechargeModel[] GetRecharges()
        {
            using (var client = new HttpClient())
            {
                try
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));

                    string url = urlBase + "GetRecharges";

                    HttpResponseMessage response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    string content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<RechargeModel[]>(content);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }
    }
}
