/*
 * Exercises each external-service client that UnitOfWorkAPI exposes, end to end over HTTP, and
 * checks both the replies and the exceptions each client raises. Helpers build a recharge, a user
 * and a payment request from fixed test data. The shared stub client flips per-service "paid"
 * switches, so a test can see a payment before and after it is paid. The Prodata test builds its
 * own ProdataApi from the apiProdataUrl app setting instead of going through UnitOfWorkAPI. The
 * SMS and notification tests find what was sent through Guardados, by an id or serial unique to
 * the run.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ObroLor.Data.Models;
using ObroLor.Integration;
using ObroLor.Integration.BancoBrasil.Exceptions;
using ObroLor.Integration.BigPag;
using ObroLor.Integration.BigPag.Models;
using ObroLor.Integration.ClearSale.Exceptions;
using ObroLor.Integration.Notificacao.Model;
using ObroLor.Integration.PayZen.Exceptions;
using ObroLor.Integration.PayZen.Models;
using ObroLor.Integration.Prodata;
using ObroLor.Integration.Prodata.Models;
using Xunit;
using static ObroLor.Tests.Programa;

namespace ObroLor.Tests
{
    /// <summary>
    /// The 003 clients as UnitOfWorkAPI creates them, against the stand-ins of stubs/Services (127.0.0.1:9100).
    /// </summary>
    public class IntegrationTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets a fresh
        /// UnitOfWorkAPI. The static stub client is shared by all tests.
        /// </summary>
        private readonly UnitOfWorkAPI api = new UnitOfWorkAPI();
        private static readonly HttpClient stub = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:9100/_stub/") };

        private static void MarcarPago(string rota)
        {
            // This blocks on Result, and EnsureSuccessStatusCode throws on a non-success status. A
            // switch the stub refused therefore fails the test here, not in a later assertion
            // about payment state.
            stub.PostAsync(rota, new StringContent("")).Result.EnsureSuccessStatusCode();
        }

        private static RecargaModel Recarga(decimal total)
        {
            // Random.Next excludes its upper bound, so RecargaId falls in 100000..999998.
            // ClearSale and PayZen assertions compare against order codes built from it. The
            // single card line carries the whole total.
            return new RecargaModel
            {
                RecargaId = new Random().Next(100000, 999999),
                UsuarioId = 1,
                DataHora = DateTime.Now,
                Total = total,
                FormaPagamento = new FormaPagamentoModel
                {
                    Numero = "4111 1111 1111 1111",
                    Nome = "MARIA SILVA",
                    Validade = new DateTime(2030, 12, 1),
                    CodigoSeguranca = "123",
                    Bandeira = new BandeiraModel { Valor = "VISA", ClearSaleCode = 3 }
                },
                RecargaCartoesTransportes = new List<RecargaCartaoTransporteModel>
                {
                    new RecargaCartaoTransporteModel { CartaoTransporte = "71.06.12345678-1", Valor = total }
                }
            };
        }

        private static UsuarioModel Usuario()
        {
            return new UsuarioModel { Nome = "Maria Silva", CPF = "529.982.247-25", Email = "maria@example.com", Celular = "(65) 98765-4321", DataNascimento = new DateTime(1990, 5, 1), Sexo = false };
        }

        private static createPayment Pagamento(RecargaModel recarga)
        {
            // The amount is in cents: Total 20m gives 2000. Spaces are stripped from the card
            // number, leaving 16 digits. The orderId "ObroLor - " + RecargaId is the same string
            // the paid-payment test later passes to FindPayments.
            return new createPayment
            {
                commonRequest = new commonRequest { paymentSource = "EC", submissionDate = DateTime.UtcNow },
                paymentRequest = new paymentRequest { amount = Convert.ToInt64(recarga.Total * 100), currency = 986 },
                orderRequest = new orderRequest { orderId = "ObroLor - " + recarga.RecargaId },
                cardRequest = new cardRequest { number = recarga.FormaPagamento.Numero.Replace(" ", ""), scheme = "VISA", expiryMonth = 12, expiryYear = 2030, cardSecurityCode = "123" }
            };
        }

        [Fact]
        public void ClearSale_ApprovesAnOrder_WithItsCodeAndScore()
        {
            var recarga = Recarga(50m);

            var resposta = api.ClearSaleAPI.Sending(Usuario(), recarga, "sessao-1", "1", "127.0.0.1", "Bilhetagem Eletrônica", "71.06.12345678-1");

            // An approved order echoes the recharge id as its code, in string form.
            Assert.Equal(recarga.RecargaId.ToString(), resposta.orders.First().code);
            Assert.Equal("APA", resposta.orders.First().status);
            Assert.Equal(2.5m, resposta.orders.First().score);
        }

        [Fact]
        public void ClearSale_RejectedStatus_ThrowsClearSaleExceptionWithTheReply()
        {
            var recarga = Recarga(1500m);

            // A rejection does not return normally. The reply travels in the exception's
            // ResponseOrder, so its status and code can still be checked.
            var ex = Assert.Throws<ClearSaleException>(() => api.ClearSaleAPI.Sending(Usuario(), recarga, "sessao-2", "1", "127.0.0.1", "", ""));

            Assert.Equal("RPA", ex.ResponseOrder.orders.First().status);
            Assert.Equal(recarga.RecargaId.ToString(), ex.ResponseOrder.orders.First().code);
        }

        [Fact]
        public void PayZen_PaymentNotSetPaid_IsRefusedWithPayZenException()
        {
            // No MarcarPago call comes before this one, so the payment is unpaid and CreatePayment
            // must throw.
            Assert.Throws<PayZenException>(() => api.PayZenAPI.CreatePayment(Pagamento(Recarga(20m))));
        }

        [Fact]
        public void PayZen_PaidPayment_IsAuthorisedAndFoundAgainByOrderAndUuid()
        {
            var recarga = Recarga(20m);
            // The paid switch is flipped before CreatePayment. The returned transactionUuid is
            // then looked up two ways: by order id and by uuid.
            MarcarPago("payzen/paid");

            var pagamento = api.PayZenAPI.CreatePayment(Pagamento(recarga));
            var uuid = pagamento.createPaymentResult.paymentResponse.transactionUuid;
            var encontrado = api.PayZenAPI.FindPayments(new findPayments { queryRequest = new queryRequest { orderId = "ObroLor - " + recarga.RecargaId } });
            var detalhes = api.PayZenAPI.GetPaymentDetails(new getPaymentDetails { queryRequest = new queryRequest { uuid = uuid } });

            Assert.False(string.IsNullOrEmpty(pagamento.createPaymentResult.authorizationResponse.number));
            Assert.Equal(uuid, encontrado.findPaymentsResult.transactionItem.transactionUuid);
            // Both lookups must agree with the create call: same uuid from FindPayments, and same
            // authorisation number from GetPaymentDetails.
            Assert.Equal(pagamento.createPaymentResult.authorizationResponse.number, detalhes.getPaymentDetailsResult.authorizationResponse.number);
        }

        [Fact]
        public void PayZen_CreateToken_ReturnsAPaymentToken()
        {
            var token = api.PayZenAPI.CreateToken(new createToken
            {
                commonRequest = new commonRequest { paymentSource = "EC", submissionDate = DateTime.UtcNow },
                cardRequest = new cardRequest { number = "4111111111111111", scheme = "VISA", expiryMonth = 12, expiryYear = 2030, cardSecurityCode = "123" }
            });

            // Creating a token needs only the common and card parts of the request; there is no
            // order or amount.
            Assert.False(string.IsNullOrEmpty(token.createTokenResult.commonResponse.paymentToken));
        }

        [Fact]
        public async Task Prodata_ConfirmingAnOrderTwice_GivesErrorCode34_AndAnUnknownOrder33()
        {
            var prodata = new ProdataApi(new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["apiProdataUrl"]) });
            string token = (await prodata.GetToken(new RequestToken(1, "senha"))).ReturnObject.Token;
            // The HmNsu returned for the order is the key every later confirmation sends.
            var pedido = await prodata.RequestRechargeOrder(new ProdataHeader<RequestRechargeOrder>("1", 0, token, 0, new RequestRechargeOrder("7106123456781", 71, 500, 1000)));
            int hmNsu = pedido.ReturnObject.HmNsu;

            var primeira = await prodata.ConfirmRechargeOrder(new ProdataHeader<RequestConfirmRechargeOrder>("1", 0, token, 0, new RequestConfirmRechargeOrder(hmNsu)));
            // The same HmNsu is confirmed a second time. Then -1, a number never issued, is
            // confirmed. The first call has no errors, the repeat gets code 34, and the unknown
            // one gets 33.
            var segunda = await prodata.ConfirmRechargeOrder(new ProdataHeader<RequestConfirmRechargeOrder>("1", 0, token, 0, new RequestConfirmRechargeOrder(hmNsu)));
            var inexistente = await prodata.ConfirmRechargeOrder(new ProdataHeader<RequestConfirmRechargeOrder>("1", 0, token, 0, new RequestConfirmRechargeOrder(-1)));

            Assert.Empty(primeira.Errors);
            Assert.Equal("34", segunda.Errors.Single().Code);
            Assert.Equal("33", inexistente.Errors.Single().Code);
        }

        [Fact]
        public void BancoBrasil_RegistrarBoleto_WritesTheBoletoFile()
        {
            var requisicao = api.BancoBrasilAPI.NewRequisicao();
            requisicao.dataEmissaoTitulo = DateTime.Today.ToString("dd.MM.yyyy");
            requisicao.dataVencimentoTitulo = DateTime.Today.AddDays(3).ToString("dd.MM.yyyy");
            requisicao.valorOriginalTitulo = 35.5m;
            // Example: with a random draw of 4321, the title number is "000", then numeroConvenio,
            // then "0000004321", the draw left-padded to ten digits.
            requisicao.textoNumeroTituloCliente = string.Format("000{0}{1}", requisicao.numeroConvenio, new Random().Next(1, 999999).ToString().PadLeft(10, '0'));
            requisicao.numeroInscricaoPagador = "52998224725";
            requisicao.nomePagador = "Maria Silva";

            var resposta = api.BancoBrasilAPI.RegistrarBoleto(requisicao);

            // The returned digitable line must be exactly 47 characters.
            Assert.Equal(47, resposta.linhaDigitavel.Length);
            // ISO-8859-1 maps every byte to exactly one char. This turns the whole PDF into a
            // string that can be searched for the digitable line and the payer name as plain text.
            string boleto = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(resposta.caminhoBoleto));
            Assert.StartsWith("%PDF", boleto);
            Assert.Contains(resposta.linhaDigitavel, boleto);
            Assert.Contains("Maria Silva", boleto);
        }

        [Fact]
        public void BancoBrasil_RefusedRegistration_ThrowsBancoBrasilExceptionWithTheBankMessage()
        {
            // This request sets only a few fields. The payer number "123" is what gets it refused,
            // and the bank's message, naming CPF/CNPJ, ends up in the exception.
            var requisicao = api.BancoBrasilAPI.NewRequisicaoPos();
            requisicao.dataVencimentoTitulo = DateTime.Today.AddDays(3).ToString("dd.MM.yyyy");
            requisicao.valorOriginalTitulo = 10m;
            requisicao.textoNumeroTituloCliente = "0001";
            requisicao.numeroInscricaoPagador = "123";

            var ex = Assert.Throws<BancoBrasilException>(() => api.BancoBrasilAPI.RegistrarBoleto(requisicao));

            Assert.Contains("CPF/CNPJ", ex.Message);
        }

        [Fact]
        public async Task BigPag_QrCode_IsUnpaidUntilPaid()
        {
            var qrcode = await api.BigPagApi.QrCodeImediate("SERIAL-TESTE", 12.34m, 3);
            var consulta = new QrCodePaidRequest { integration_id = qrcode.integration_id, txid = qrcode.txid, device_serial_number = "SERIAL-TESTE" };

            Assert.Equal(12.34m, qrcode.original_value);
            Assert.False(string.IsNullOrEmpty(qrcode.image_base64));
            // A fresh QR code reports unpaid. After its integration_id is marked paid (escaped, as
            // it goes into a query string), the same query reports paid.
            Assert.False(await api.BigPagApi.QrCodePaid(consulta));
            MarcarPago("bigpag/paid?integration_id=" + Uri.EscapeDataString(qrcode.integration_id));
            Assert.True(await api.BigPagApi.QrCodePaid(consulta));
        }

        [Fact]
        public async Task BigPag_InvalidValue_ThrowsBigPagExceptionWithTheErrorReply()
        {
            // A zero value is refused, and the error reply is kept on the exception as
            // BigPagErrorResponse.
            var ex = await Assert.ThrowsAsync<BigPagException>(() => api.BigPagApi.QrCodeImediate("SERIAL-TESTE", 0m, 3));

            Assert.False(string.IsNullOrEmpty(ex.BigPagErrorResponse.title));
        }

        [Fact]
        public void TeleIn_GetOperadora_NamesTheCarrier_OrNullWhenNotFound()
        {
            var telefone = api.TeleInAPI.GetOperadora("65981234567");

            Assert.Equal(553097, telefone.Operadora);
            Assert.Equal("65981234567", telefone.Numero);
            // A number the lookup cannot resolve yields null rather than an exception.
            Assert.Null(api.TeleInAPI.GetOperadora("123"));
        }

        [Fact]
        public void Zenvia_SendSMS_SendsTheNumberWithCountryCode()
        {
            string id = Guid.NewGuid().ToString("N");

            // The random id lets the test pick out its own message with Single among everything
            // recorded.
            api.ZenviaAPI.SendSMS(id, "Teste", "Código 1234", "(65) 98765-4321");

            var sms = Guardados("sms").Single(s => (string)s["id"] == id);
            // The formatted "(65) 98765-4321" is sent as "5565987654321": punctuation removed and
            // 55 put in front.
            Assert.Equal("5565987654321", (string)sms["to"]);
        }

        [Fact]
        public async Task Notificacao_Notificar_ReachesTheDevice()
        {
            string serial = "SERIAL-" + Guid.NewGuid().ToString("N");

            // A serial unique to the run means only this call's notification can match.
            // ValidarRecebimentoPix arrives as mensagem 1.
            await api.NotificacaoApi.Notificar(serial, NotificacaoTipo.ValidarRecebimentoPix);

            Assert.Contains(Guardados("notificacao"), n => (string)n["numeroSerial"] == serial && (int)n["mensagem"] == 1);
        }
    }
}
