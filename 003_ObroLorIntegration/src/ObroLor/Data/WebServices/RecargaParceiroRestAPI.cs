/*
 * Calls a partner top-up service for transport cards: balance queries, top-up validation, and
 * per-card realize, confirm and cancel requests. Each public method gets a fresh HttpClient from
 * Header, posts a JSON body keyed by a UUid taken from the model's id, and blocks on the reply. It
 * then copies fields back onto the model it was given, or checks the reply's code with
 * TratarRetorno. A non-200 status throws a plain Exception naming the status, and a 200 reply with
 * a catalogued nonzero code throws RecargaParceiroException. Settings are read from AppSettings on
 * every request.
 */
using Newtonsoft.Json;
using ObroLor.Data.Models;
using ObroLor.Integration.RecargaParceiro;
using ObroLor.Integration.RecargaParceiro.Contracts;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using ObroLor.Integration.RecargaParceiro.Models;
using ObroLor.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace ObroLor.Data.WebServices
{
    public class RecargaParceiroRestAPI : IRecargaParceiroAPI
    {
        /// <summary>
        /// Read from AppSettings on every access, not cached; if a key is missing, AppSettings
        /// returns null and ToString throws NullReferenceException.
        /// </summary>
        private string _Url => ConfigurationManager.AppSettings["RecargaParceiroUrl"].ToString();
        private string _Usuario => ConfigurationManager.AppSettings["RecargaParceiroUsuario"].ToString();
        private string _Senha
        {
            get
            {
                var senha = ConfigurationManager.AppSettings["RecargaParceiroSenha"].ToString();
                // The value sent is not the configured password: the user name, the password and
                // the local time as yyyyMMddHHmmss are joined and passed through ToMD5, so it
                // changes every second and is rebuilt on each read.
                return (_Usuario + senha + DateTime.Now.ToString("yyyyMMddHHmmss")).ToMD5();
            }
        }

        #region Funcoes Internas

        /// <summary>
        /// Each caller owns the returned client and disposes it in its using block, so no
        /// connection state outlives one public call.
        /// </summary>
        private HttpClient Header()
        {
            HttpClient httpClient = new HttpClient();

            var userPass = Convert.ToBase64String(Encoding.UTF8.GetBytes(_Usuario + ":" + _Senha));

            // Relative paths like api/Recarga/Validar resolve against this address, so a
            // configured URL with a path needs a trailing slash or its last segment is replaced.
            httpClient.BaseAddress = new Uri(_Url);
            httpClient.DefaultRequestHeaders.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", userPass);
            httpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue() { NoCache = true };
            // Local time in the current culture's default format, read from the clock separately
            // from the timestamp inside _Senha.
            httpClient.DefaultRequestHeaders.Add("DataHora", DateTime.Now.ToString());

            return httpClient;
        }

        #endregion Funcoes Internas

        #region Metodos

        /// <summary>
        /// Writes Saldo and DataHora onto the model passed in and returns that same object. No
        /// return-code check runs here, so any 200 reply is accepted and missing values become
        /// their type defaults through GetValueOrDefault.
        /// </summary>
        public CartaoTransporteModel ConsultaSaldo(CartaoTransporteModel cartaoTransporte)
        {
            // TipoConsulta follows the card code prefix: a code starting 71.06 sends 901, one
            // starting 71.12 sends 505, and any other keeps 500. A null code throws at StartsWith.
            var tipoConsulta = 500;

            if (cartaoTransporte.CartaoTransporte.StartsWith("71.06"))
                tipoConsulta = 901;
            else if (cartaoTransporte.CartaoTransporte.StartsWith("71.12"))
                tipoConsulta = 505;

            using (HttpClient httpClient = Header())
            {
                // .Result blocks the calling thread until the reply arrives, and transport
                // failures come out wrapped in AggregateException.
                HttpResponseMessage response = httpClient.PostAsJsonAsync("api/CartaoTransporte/Saldo", new
                {
                    UUid = cartaoTransporte.CartaoTransporteId.ToString(),
                    Codigo = cartaoTransporte.CartaoTransporte,
                    TipoConsulta = tipoConsulta,
                    Canal = 1
                }).Result;

                // Only exactly 200 counts as success; any other status, even another 2xx, throws a
                // plain Exception whose message holds the status name.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsAsync<ConsultarSaldo_Ret>().Result;

                    cartaoTransporte.Saldo = result.valorsaldo_Ret.GetValueOrDefault();
                    cartaoTransporte.DataHora = result.dataHoraSaldo_Ret.GetValueOrDefault();
                }
                else
                    throw new Exception($"Recarga Parceiro {response.StatusCode}");
            }

            return cartaoTransporte;
        }

        /// <summary>
        /// Same flow as ConsultaSaldo, but it also sends the CPF and fills the VT balance and time,
        /// which are copied as returned with no default substituted.
        /// </summary>
        public CartaoTransporteModel ConsultaSaldoCpf(CartaoTransporteModel cartaoTransporte, string cpf)
        {
            using (HttpClient httpClient = Header())
            {
                HttpResponseMessage response = httpClient.PostAsJsonAsync("api/CartaoTransporteCpf/Saldo", new
                {
                    UUid = cartaoTransporte.CartaoTransporteId.ToString(),
                    Codigo = cartaoTransporte.CartaoTransporte,
                    Cpf = cpf,
                    Canal = 1
                }).Result;

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsAsync<ConsultarSaldoCpf_Ret>().Result;

                    cartaoTransporte.Saldo = result.valorsaldo_Ret.GetValueOrDefault();
                    cartaoTransporte.DataHora = result.dataHoraSaldo_Ret.GetValueOrDefault();
                    cartaoTransporte.SaldoVT = result.valorsaldoVT_Ret;
                    cartaoTransporte.DataHoraVT = result.dataHoraSaldoVT_Ret;
                }
                else
                    throw new Exception($"Recarga Parceiro {response.StatusCode}");
            }

            return cartaoTransporte;
        }

        public CartaoTransporteModel ValidaRecarga(CartaoTransporteModel cartaoTransporte)
        {
            using (HttpClient httpClient = Header())
            {
                HttpResponseMessage response = httpClient.PostAsJsonAsync("api/Recarga/Validar", new
                {
                    UUid = cartaoTransporte.CartaoTransporteId.ToString(),
                    Codigo = cartaoTransporte.CartaoTransporte,
                    Canal = 1
                }).Result;

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsAsync<ValidarRecarga_Ret>().Result;

                    // Runs before any field is copied, so a rejected card leaves the model
                    // unchanged; for example, code 12 is a card on the black list.
                    TratarRetorno(result.codigo_Ret);

                    cartaoTransporte.Tipo = result.tipoCartao_Ret;
                    cartaoTransporte.ValorMin = result.valorMinRec_Ret;
                    cartaoTransporte.ValorMax = result.valorMaxRec_Ret;
                }
                else
                    throw new Exception($"Recarga Parceiro {response.StatusCode}");
            }

            return cartaoTransporte;
        }

        /// <summary>
        /// Posts one request per entry of RecargaCartoesTransportes, in list order, over one
        /// client. The first failure throws and ends the loop, so earlier cards are already
        /// submitted and later ones are not. The model comes back unchanged, and an empty list
        /// sends nothing.
        /// </summary>
        public RecargaModel RealizarRecarga(RecargaModel recarga)
        {
            using (HttpClient httpClient = Header())
            {
                foreach (RecargaCartaoTransporteModel recargaCartaoTransporte in recarga.RecargaCartoesTransportes)
                {
                    // UUid is each card's RecargaCartaoTransporteId, the same value
                    // ConfirmarRecarga and CancelarRecarga send, which ties those later calls to
                    // this request; the code catalogue has 8 for a UUid that already exists.
                    HttpResponseMessage response = httpClient.PostAsJsonAsync("api/Recarga/Realizar", new
                    {
                        UUid = recargaCartaoTransporte.RecargaCartaoTransporteId.ToString(),
                        Valor = recargaCartaoTransporte.Valor,
                        Codigo = recargaCartaoTransporte.CartaoTransporte,
                        Canal = 1
                    }).Result;

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = response.Content.ReadAsAsync<RealizarRecarga_Ret>().Result;

                        TratarRetorno(result.codigo_Ret);
                    }
                    else
                        throw new Exception($"Recarga Parceiro {response.StatusCode}");
                }
            }

            return recarga;
        }

        /// <summary>
        /// Confirms each card's request by the same UUid with Acao 1. It stops at the first failing
        /// card, and confirmations for earlier cards have already been sent.
        /// </summary>
        public RecargaModel ConfirmarRecarga(RecargaModel recarga)
        {
            using (HttpClient httpClient = Header())
            {
                foreach (RecargaCartaoTransporteModel recargaCartaoTransporte in recarga.RecargaCartoesTransportes)
                {
                    // Canal is 0 here and in CancelarRecarga, while the other calls send 1.
                    HttpResponseMessage response = httpClient.PostAsJsonAsync("api/Recarga/Confirmar", new
                    {
                        UUid = recargaCartaoTransporte.RecargaCartaoTransporteId.ToString(),
                        Acao = 1,
                        Canal = 0
                    }).Result;

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = response.Content.ReadAsAsync<ConfirmarRecarga_Ret>().Result;

                        TratarRetorno(result.codigo_Ret);
                    }
                    else
                        throw new Exception($"Recarga Parceiro {response.StatusCode}");
                }
            }

            return recarga;
        }

        /// <summary>
        /// Uses the same Confirmar endpoint and body as ConfirmarRecarga; only Acao 0 instead of 1
        /// makes it a cancellation, with the same stop-at-first-failure loop.
        /// </summary>
        public RecargaModel CancelarRecarga(RecargaModel recarga)
        {
            using (HttpClient httpClient = Header())
            {
                foreach (RecargaCartaoTransporteModel recargaCartaoTransporte in recarga.RecargaCartoesTransportes)
                {
                    HttpResponseMessage response = httpClient.PostAsJsonAsync("api/Recarga/Confirmar", new
                    {
                        UUid = recargaCartaoTransporte.RecargaCartaoTransporteId.ToString(),
                        Acao = 0,
                        Canal = 0
                    }).Result;

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = response.Content.ReadAsAsync<ConfirmarRecarga_Ret>().Result;

                        TratarRetorno(result.codigo_Ret);
                    }
                    else
                        throw new Exception($"Recarga Parceiro {response.StatusCode}");
                }
            }

            return recarga;
        }

        public CartaoTransporteModel ValidaRecarga(string usuario, string senha, CartaoTransporteModel cartaoTransporte)
        {
            return cartaoTransporte;
        }

        public CartaoTransporte_InternoModel ValidaRecarga(string usuario, string senha, CartaoTransporte_InternoModel cartaoTransporte)
        {
            return cartaoTransporte;
        }

        public List<AtmTransacaoCTModel> RealizarRecarga(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte, int dinheiro)
        {
            return cartoesTransporte;
        }

        public List<AtmTransacaoCTModel> RealizarRecargaPOS(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte, int dinheiro)
        {
            return cartoesTransporte;
        }

        public List<AtmTransacaoCTModel> ConfirmarRecarga(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte)
        {
            return cartoesTransporte;
        }

        public List<AtmTransacaoCTModel> CancelarRecarga(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte)
        {
            return cartoesTransporte;
        }

        /// <summary>
        /// 0 returns normally, and 1 to 22 and 99 throw RecargaParceiroException with that code and
        /// a Portuguese message. Any other value, such as 23 or -1, matches no case and also
        /// returns normally, just as 0 does.
        /// </summary>
        private void TratarRetorno(int codigoRetorno)
        {
            switch (codigoRetorno)
            {
                case 0:
                    break;

                case 1:
                    throw new RecargaParceiroException(1, "Usuário não Informado");

                case 2:
                    throw new RecargaParceiroException(2, "Usuário inválido");

                case 3:
                    throw new RecargaParceiroException(3, "Senha do Parceiro não informada");

                case 4:
                    throw new RecargaParceiroException(4, "Senha do Parceiro inválida");

                case 5:
                    throw new RecargaParceiroException(5, "Data hora não informada");

                case 6:
                    throw new RecargaParceiroException(6, "Parceiro inativo");

                case 7:
                    throw new RecargaParceiroException(7, "UUid não informada");

                case 8:
                    throw new RecargaParceiroException(8, "UUid já existente para esse parceiro");

                case 9:
                    throw new RecargaParceiroException(9, "Código do Cartão não informado");

                case 10:
                    throw new RecargaParceiroException(10, "Código do Cartão não corresponde a um cartão existente");

                case 11:
                    throw new RecargaParceiroException(11, "Cartão não contemplado neste programa de recarga");

                case 12:
                    throw new RecargaParceiroException(12, "Cartão em Lista Negra");

                case 13:
                    throw new RecargaParceiroException(13, "Cartão Inativo");

                case 14:
                    throw new RecargaParceiroException(14, "Cartão em confecção");

                case 15:
                    throw new RecargaParceiroException(15, "UUid inexistente");

                case 16:
                    throw new RecargaParceiroException(16, "UUid com situação inválida para esse método");

                case 17:
                    throw new RecargaParceiroException(17, "Valor da recarga menor que o mínimo permitido");

                case 18:
                    throw new RecargaParceiroException(18, "Valor da recarga maior que o máximo permitido");

                case 19:
                    throw new RecargaParceiroException(19, "Canal não informado");

                case 20:
                    throw new RecargaParceiroException(20, "Canal inválido");

                case 21:
                    throw new RecargaParceiroException(21, "Ação não informada");

                case 22:
                    throw new RecargaParceiroException(22, "Ação Inválida");

                case 99:
                    throw new RecargaParceiroException(99, "Retorno não catalogado");
            }
        }
    }

    #endregion Metodos
}
