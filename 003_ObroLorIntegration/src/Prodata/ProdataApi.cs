/*
 * Posts JSON requests to a remote HTTP API and parses its replies. Each public method serializes a
 * ProdataHeader envelope with Newtonsoft.Json and posts it to a relative path under Auth, Card,
 * Recharge or Transaction. It then deserializes the body into a ProdataResponse of the matching
 * reply type. GetToken and GetTarget build the envelope from the request themselves. The card,
 * recharge and transaction methods instead take a ready-made envelope, in which the caller
 * supplies consumer, target, token and terminal. A non-success status or an unparseable body is
 * rethrown as a ProdataException.
 */
using ObroLor.Integration.Prodata.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http.Formatting;

namespace ObroLor.Integration.Prodata
{
    public class ProdataApi
    {
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Takes over the injected client: sets a three-minute timeout and clears any default
        /// headers. HttpClient refuses Timeout changes once it has sent a request, so the client
        /// must be unused. The relative paths below also need its BaseAddress set.
        /// </summary>
        public ProdataApi(HttpClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.Timeout = TimeSpan.FromMinutes(3);
            _httpClient.DefaultRequestHeaders.Clear();
        }

        /// <summary>
        /// Uses default Newtonsoft settings, so property names go out exactly as declared, for
        /// example Consumer and Message, in a UTF-8 application/json body.
        /// </summary>
        private HttpContent SerializarObjeto(object objeto)
        {
            var json = JsonConvert.SerializeObject(objeto);
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        private T DeserializarObjeto<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        #region Auth

        /// <summary>
        /// Builds the envelope from the request: consumer text from token.Consumer, zero target and
        /// terminal, an empty token, and the request itself as Message.
        /// </summary>
        public async Task<ProdataResponse<ResponseToken>> GetToken(RequestToken token)
        {
            ProdataHeader<RequestToken> header
                = new ProdataHeader<RequestToken>(token.Consumer.ToString(), 0, "", 0, token);
            // The post sits outside the try, so a transport failure or the three-minute timeout
            // propagates as HttpClient throws it, not as a ProdataException.
            var response = await _httpClient.PostAsync("Auth/GetToken", SerializarObjeto(header));
            try
            {
                // Non-2xx statuses and JSON parse errors both end up in the catch below.
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseToken>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao consumir GetToken", e);
                // The body is read again and stored under the key Retorno in the Data of the
                // caught exception e, not in exProdata.
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
        }

        /// <summary>
        /// Same flow as GetToken, but it forwards the token carried in the request into the
        /// envelope, posts to Auth/GetTargets and expects an array of targets.
        /// </summary>
        public async Task<ProdataResponse<ResponseTarget[]>> GetTarget(RequestTarget target)
        {
            ProdataHeader<RequestTarget> header
                = new ProdataHeader<RequestTarget>(target.Consumer.ToString(), 0, target.Token, 0, target);
            var response = await _httpClient.PostAsync("Auth/GetTargets", SerializarObjeto(header));
            try
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseTarget[]>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao consumir GetTargets", e);
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
        }

        #endregion

        #region Card

        /// <summary>
        /// The caller supplies the whole envelope, including consumer, target, token and terminal;
        /// this method only posts it and parses the reply.
        /// </summary>
        public async Task<ProdataResponse<ResponseProducts>>
            RequestProducts(ProdataHeader<RequestProducts> products)
        {
            var response = await _httpClient.PostAsync("Card/RequestProducts", SerializarObjeto(products));
            try
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseProducts>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao consumir RequestProducts", e);
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
        }


        #endregion

        #region Recharge

        public async Task<ProdataResponse<ResponseRechargeOrder>>
            RequestRechargeOrder(ProdataHeader<RequestRechargeOrder> rechargeOrder)
        {
            var response = await _httpClient.PostAsync("Recharge/RequestRechargeOrder", SerializarObjeto(rechargeOrder));
            try
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseRechargeOrder>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao consumir RequestRechargeOrder", e);
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
        }

        /// <summary>
        /// Posts the HmNsu payload to Recharge/ConfirmRechargeOrder, wrapping errors like the other
        /// methods.
        /// </summary>
        public async Task<ProdataResponse<ResponseConfirmRechargeOrder>> ConfirmRechargeOrder(
            ProdataHeader<RequestConfirmRechargeOrder> confirmRechargeOrder)
        {
            var response = await _httpClient.PostAsync("Recharge/ConfirmRechargeOrder", SerializarObjeto(confirmRechargeOrder));
            try
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseConfirmRechargeOrder>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao comunicar ConfirmRecargeOrder", e);
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
        }

        public async Task<ProdataResponse<ResponseCancelRechargeOrder>>
            CancelRechargeOrder(ProdataHeader<RequestCancelRechargeOrder> cancelRechargeOrder)
        {
            var response = await _httpClient.PostAsync("Recharge/CancelRechargeOrder", SerializarObjeto(cancelRechargeOrder));
            try
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseCancelRechargeOrder>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao comunicar CancelRechargeOrder", e);
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
        }


        #endregion

        #region Transaction

        /// <summary>
        /// Same post-and-parse flow for Transaction/GetTransactionStatus.
        /// </summary>
        public async Task<ProdataResponse<ResponseTransactionStatus>> GetTransactionStatus(
            ProdataHeader<RequestTransactionStatus> transactionStatus)
        {
            var response = await _httpClient.PostAsync("Transaction/GetTransactionStatus", SerializarObjeto(transactionStatus));
            try
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                return DeserializarObjeto<ProdataResponse<ResponseTransactionStatus>>(json);
            }
            catch (Exception e)
            {
                var exProdata = new ProdataException("Ocorreu um erro ao consumir GetTransactionStatus", e);
                e.Data.Add("Retorno", await response.Content.ReadAsStringAsync());
                throw exProdata;
            }
            
        }

        #endregion
    }
}
