/*
 * Sends a recharge purchase to a remote order-validation REST service and throws when the service
 * rejects it. Sending builds the request through PrepareSending and gets a bearer-authenticated
 * client from Header, which calls Authorization to post credentials read from app settings. It
 * then posts the order to "orders" and passes the parsed reply to TratarRetornoOrder. Every
 * Sending call logs in again, and no token or client is kept between calls. All HTTP work blocks
 * on .Result.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Linq;
using System.Configuration;
using ObroLor.Data.Models;
using ObroLor.Integration.ClearSale.Contracts;
using ObroLor.Integration.ClearSale.Models;
using ObroLor.Integration.ClearSale.Exceptions;

namespace ObroLor.Data.WebServices
{
    public class ClearSaleAPI : IClearSaleAPI
    {
        /// <summary>
        /// Settings are read on each access, so a changed value applies at the next call. A missing
        /// key makes ToString throw NullReferenceException.
        /// </summary>
        private string _url { get { return ConfigurationManager.AppSettings["clearSale_restapi"].ToString(); } }
        private string _usuario { get { return ConfigurationManager.AppSettings["clearSale_usuario"].ToString(); } }
        private string _senha { get { return ConfigurationManager.AppSettings["clearSale_senha"].ToString(); } }

        /// <summary>
        /// Posts username and password as JSON to "authenticate" under the configured base URL and
        /// returns the Token member of the dynamic reply. Any status other than 200 throws an
        /// Exception with the raw response body stored under Data["retorno"].
        /// </summary>
        private string Authorization()
        {
            // ServicePointManager is process-wide, so this forces TLS 1.2 for every connection in
            // the application.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(_url);
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var response = client.PostAsJsonAsync("authenticate", new { username = _usuario, password = _senha }).Result;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsAsync<dynamic>().Result;
                    return result.Token;
                }
                else
                {
                    string errors = response.Content.ReadAsStringAsync().Result;
                    var exception = new Exception("Ocorreu um erro ao autenticar com a clear Sale.");
                    exception.Data.Add("retorno", errors);

                    throw exception;
                }
            }
        }
        /// <summary>
        /// Returns a new client that the caller owns and must dispose, as Sending does with using.
        /// Authorization runs first, so a failed login throws before any client exists.
        /// </summary>
        private HttpClient Header()
        {
            string token = Authorization();
            HttpClient client = new HttpClient { BaseAddress = new Uri(_url) };
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            return client;
        }



        public ResponseOrder Sending(UsuarioModel usuario, RecargaModel recarga, string token, string clientId, string ip, string mensagem, string detalhePedido)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var request = PrepareSending(usuario, recarga, token, ip, clientId, mensagem, detalhePedido);
            using (var client = Header()) 
            {
                // Null properties of RequestOrder are left out of the JSON body instead of being
                // sent as null.
                var format = new JsonMediaTypeFormatter();
                format.SerializerSettings.NullValueHandling = NullValueHandling.Ignore;
                HttpContent content = new ObjectContent<RequestOrder>(request, format);
                var response = client.PostAsync("orders", content).Result;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsAsync<ResponseOrder>().Result;
                    // This runs only after a 200 reply, yet it can still throw ClearSaleException,
                    // so callers must handle both the HTTP failure and the rejection.
                    TratarRetornoOrder(result);

                    return result;
                }
                else
                {
                    string errors = response.Content.ReadAsStringAsync().Result;
                    var exception = new Exception("Ocorreu um erro ao enviar transação para validação.");
                    exception.Data.Add("retorno", errors);

                    throw exception;
                }
            }
        }
        /// <summary>
        /// Builds a single-payment, single-installment order in which itemValue, totalValue and the
        /// payment value all equal recarga.Total. Sending passes ip before clientId to match this
        /// parameter order.
        /// </summary>
        private RequestOrder PrepareSending(UsuarioModel usuario, RecargaModel recarga, string token, string ip, string clientId,  string mensagem, string detalhePedido)
        {

            RequestOrder request = new RequestOrder
            {
                code = recarga.RecargaId.ToString(),
                sessionID = token,
                date = recarga.DataHora,
                email = usuario.Email,
                b2bB2c = "B2C",
                itemValue = recarga.Total,
                totalValue = recarga.Total,
                numberOfInstallments = 1,
                ip = ip,
                giftMessage = mensagem,
                observation=detalhePedido,
                product = 1,
                status = ObroLor.Integration.ClearSale.enums.Status.Novo,
                origin = "MOBILE",
                channelID= clientId,
                billing = new Billing
                {
                    clientID = recarga.UsuarioId.ToString(),
                    type = 1,
                    primaryDocument = usuario.CPF.Replace(".", "").Replace("-", ""),
                    name = usuario.Nome,
                    birthDate = usuario.DataNascimento,
                    email = usuario.Email,
                    gender = (usuario.Sexo ?? false) ? "M" : "F"
                }
            };

            // Removes phone formatting, then splits off the first two digits as the area code. For
            // example, "(11) 98765-4321" becomes "11987654321", giving ddd 11 and number
            // 987654321. Non-digit characters or a string shorter than two characters make
            // int.Parse or Substring throw.
            var telefone = usuario.Celular.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
            var phone = new Phone
            {
                type = 6,
                ddi = 55,
                ddd = int.Parse(telefone.Substring(0, 2)),
                number = int.Parse(telefone.Substring(2))
            };

            request.billing.phones = new List<Phone> { phone };

            // Only the first six and last four card digits are sent. For example, "4111 1111 1111
            // 1111" gives bin "411111" and end "1111". Fewer than six characters after removing
            // spaces throws ArgumentOutOfRangeException.
            var numeroCartao = recarga.FormaPagamento.Numero.Replace(" ", "");
            var pagamento = new Payment
            {
                sequential = 1,
                value = recarga.Total,
                type = 1,
                installments = 1,
                date = recarga.DataHora,
                card = new Card
                {
                    bin = numeroCartao.Substring(0, 6),
                    end = numeroCartao.Substring(numeroCartao.Length - 4, 4),
                    ownerName = recarga.FormaPagamento.Nome,
                    validityDate = recarga.FormaPagamento.Validade.ToString("MM/yyyy"),
                    type = recarga.FormaPagamento.Bandeira.ClearSaleCode
                }
            };

            request.payments = new List<Payment> { pagamento };

            request.items = new List<Item>();

            // Adds one item per transport card, each with amount 1 and that card's own value.
            // Nothing here checks that the item values add up to Total.
            foreach(var cartao in recarga.RecargaCartoesTransportes)
            {
                request.items.Add(new Item
                {
                    name = cartao.CartaoTransporte,
                    value=cartao.Valor,
                    amount=1,
                    categoryName= "Bilhetagem Eletronica",
                });
            }

            return request;
        }
        private void TratarRetornoOrder(ResponseOrder result)
        {
            // Only the first returned order is inspected. An empty orders list makes
            // FirstOrDefault return null, and reading status then throws NullReferenceException.
            // Any status other than the two below returns normally, which means the order is
            // accepted.
            switch (result.orders.FirstOrDefault().status)
            {
                case "RPP":
                    throw new ClearSaleException("Transação reprovada por politica de segurança.", result);
                case "RPA":
                    throw new ClearSaleException("Transação reprovada por politica de segurança.", result);
            }
        }
    }
}
