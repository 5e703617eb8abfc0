/*
 * Drives the mobile app's sign-up, password, profile, card and recharge endpoints over HTTP, and
 * checks each answer against database rows and against the SMS texts, boleto registrations and
 * card payments that the stub server records. Every test gets a client from Api and signs up a
 * fresh user through NovoUsuario, which leaves that user's bearer token on the client. Later calls
 * then go through Enviar, for parsed JSON, or Pedir, for the bare status code. Each recharge is
 * checked at both ends: in the JSON the API returns, and through SituacaoNoParceiro in the
 * partner's own row for each recharged card. The card-payment tests use the separately running
 * program instead of the in-process client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObroLor.Api;
using Xunit;
using static ObroLor.Tests.Programa;

namespace ObroLor.Tests
{
    // Mobile app jobs A1..A6 (Usuario, TermoUso, Pergunta, Cliente, Bandeira, CartaoTransporte, FormaPagamento, Recarga) through
    // the API as WebApiConfig joins it, signed in with client 1 (A0 is in ApiTests). Needs MariaDB with db/seed.sql, the partner
    // service (8081) and the stand-ins (9100). Each test signs up its own user; the seeded user 1 (Maria) is only read.
    public class AppJobsTests
    {
        /// <summary>
        /// Base of the stub server; the tests post to its _stub paths to steer its answers and send
        /// it raw payment requests directly.
        /// </summary>
        private const string Stubs = "http://127.0.0.1:9100/";
        /// <summary>
        /// One generator shared by NovoCpf and the mobile numbers, so each test gets its own CPF
        /// and phone; the values differ from run to run.
        /// </summary>
        private static readonly Random Sorteio = new Random();

        // A card payment reads the caller's address from HttpContext.Current, which only the web host gives (one set in this
        // process switches Mono's configuration to the web's and the settings are lost), so those tests call the running program.
        private static HttpClient Api(bool noPrograma = false)
        {
            // With noPrograma the client targets the running program on port 8080 with no token
            // yet; otherwise Programa.Api supplies the client.
            return noPrograma ? new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") } : Programa.Api();
        }

        /// <summary>
        /// Returns the response without reading its body, for assertions on the status code alone
        /// (404, 401) where parsed JSON is not wanted; it blocks on .Result, as the other helpers
        /// here do.
        /// </summary>
        private static HttpResponseMessage Pedir(HttpClient api, HttpMethod metodo, string url, object corpo = null)
        {
            var pedido = new HttpRequestMessage(metodo, url);
            if (corpo != null)
                pedido.Content = new StringContent(JsonConvert.SerializeObject(corpo), Encoding.UTF8, "application/json");
            return api.SendAsync(pedido).Result;
        }

        /// <summary>
        /// Password grant for client 1 with the app's secret; session_id is derived from the CPF.
        /// On success access_token becomes the client's Bearer header, on failure the header is
        /// cleared, so the client then calls anonymously. The returned flag is how A1 proves that
        /// an inactive user can't sign in.
        /// </summary>
        private static bool Entrar(HttpClient api, string cpf, string senha)
        {
            var campos = new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["client_id"] = "1", ["client_secret"] = "obrolor-app",
                ["username"] = cpf, ["password"] = senha, ["session_id"] = "sessao-" + cpf
            };
            var token = (string)JObject.Parse(api.PostAsync("token", new FormUrlEncodedContent(campos)).Result.Content.ReadAsStringAsync().Result)["access_token"];
            api.DefaultRequestHeaders.Authorization = token == null ? null : new AuthenticationHeaderValue("Bearer", token);
            return token != null;
        }

        /// <summary>
        /// Reads the partner-1 row whose UUID is the item's RecargaCartaoTransporteId; the tests
        /// expect 0 while the recharge is pending, 1 once it is confirmed and 2 once it is
        /// cancelled.
        /// </summary>
        private static int SituacaoNoParceiro(JToken item)
        {
            return Convert.ToInt32(Sql("SELECT SITUACAO FROM RECPARCEIRO_RECARGA WHERE IDPARCEIRO = 1 AND UUID = @p0", (string)item["RecargaCartaoTransporteId"]));
        }

        /// <summary>
        /// The SMS log stores numbers as "55" plus the mobile's digits, so "(65) 91234-5678" is
        /// searched as "5565912345678". Last throws when no SMS went to that number, which fails
        /// the test.
        /// </summary>
        private static string UltimoSms(string celular)
        {
            string numero = "55" + new string(celular.Where(char.IsDigit).ToArray());
            return (string)Guardados("sms").Last(s => (string)s["to"] == numero)["msg"];
        }

        // the code that the last SMS to this mobile carries
        private static string Codigo(string celular)
        {
            // The message's last space-separated word with the final dot trimmed: "...utilize o
            // código 482913." gives "482913".
            return UltimoSms(celular).Split(' ').Last().TrimEnd('.');
        }

        /// <summary>
        /// Nine random digits followed by the two CPF check digits. Each check digit is the
        /// weighted sum (weights counting down from 10, then from 11) times 10, mod 11, mod 10. For
        /// 123456789 the first sum is 210, and 2100 % 11 = 10, which becomes 0. The second sum,
        /// over ten digits, is 255, and 2550 % 11 = 9, giving 12345678909.
        /// </summary>
        private static string NovoCpf()
        {
            var d = Enumerable.Range(0, 9).Select(_ => Sorteio.Next(10)).ToList();
            for (int n = 10; n <= 11; n++)
                d.Add(d.Select((x, i) => x * (n - i)).Sum() * 10 % 11 % 10);
            return string.Concat(d);
        }

        // signs up (A1) and activates a new user with password "abc123"; returns its CPF and mobile
        private static (string cpf, string celular) NovoUsuario(HttpClient api)
        {
            // Mobiles take the form "(65) 9NNNN-NNNN" with two random four-digit groups; UltimoSms
            // later reduces this to digits.
            string cpf = NovoCpf(), celular = $"(65) 9{Sorteio.Next(1000, 9999)}-{Sorteio.Next(1000, 9999)}";
            Enviar(api, HttpMethod.Post, "api/usuario/post", new { CPF = cpf, Nome = "Teste App Sete", Sexo = true, DataNascimento = "1985-02-03",
                                                                   Email = $"app{cpf}@example.com", Celular = celular, Senha = "abc123", Termo = true });
            // The activation code is read back from the SMS that the sign-up just sent, since the
            // response does not carry it.
            Enviar(api, HttpMethod.Put, "api/usuario/updateactive?cpf=" + cpf, new { Token = Codigo(celular) });
            // The successful sign-in leaves this user's token on api, so every later call in the
            // test runs as the most recently created user.
            Assert.True(Entrar(api, cpf, "abc123"));
            return (cpf, celular);
        }

        // ids go back as the app sends them, without the ".0" that the decimals are written with
        private static long NovoCartaoPagamento(HttpClient api)
        {
            // Registers a card with BandeiraId 1 and TipoCartao 1 for the signed-in user and
            // returns the new FormaPagamentoId; the JSON value must be integral for the long cast.
            return (long)Enviar(api, HttpMethod.Post, "api/formapagamento/post", new { BandeiraId = 1, TipoCartao = 1, Numero = "4111 1111 1111 1111", Validade = "2030-08-01",
                                                                                          CodigoSeguranca = "123", Nome = "Teste App" })["FormaPagamentoId"];
        }

        private static JToken Recarregar(HttpClient api, int boleto, long? formaPagamentoId, params decimal[] valores)
        {
            // Each value becomes its own item for the same transport card, and Total is their sum,
            // so (250, 250, 250, 250) sends four items and a Total of 1000. boleto 1 pays by
            // boleto with no card; 0 pays with the card that formaPagamentoId names.
            return Enviar(api, HttpMethod.Post, "api/recarga/post", new
            {
                Boleto = boleto, FormaPagamentoId = formaPagamentoId, Total = valores.Sum(),
                RecargaCartoesTransportes = valores.Select(v => new { CartaoTransporte = "71.06.00009012-3", Valor = v })
            });
        }

        [Fact]
        public void A1_SignUp_SendsTheCodeBySms_ActivatesAndSignsIn()
        {
            using (var api = Api())
            {
                string cpf = NovoCpf(), celular = $"(65) 9{Sorteio.Next(1000, 9999)}-{Sorteio.Next(1000, 9999)}";
                // An unknown CPF is answered with UsuarioId 0 rather than with an error.
                Assert.Equal(0m, (decimal)Enviar(api, HttpMethod.Get, "api/usuario/exist?cpf=" + cpf)["UsuarioId"]);
                Assert.NotEmpty(Enviar(api, HttpMethod.Get, "api/termouso/get"));

                var usuario = new { CPF = cpf, Nome = "Teste Cadastro", Email = $"cad{cpf}@dropdesign.com.br", Celular = celular, Senha = "abc123", Termo = true };
                var criado = Enviar(api, HttpMethod.Post, "api/usuario/post", usuario);
                // The sign-up response withholds the activation code; it reaches the user only by
                // SMS.
                Assert.Null((string)criado["Token"]);
                Assert.Equal($"Para ativação de sua conta no aplicativo Recarga Fácil utilize o código {Codigo(celular)}.", UltimoSms(celular));
                // Posting the same body again is refused because the CPF already exists.
                Assert.Equal("Já existe uma conta cadastrada com o CPF informado.",
                             (string)Enviar(api, HttpMethod.Post, "api/usuario/post", usuario)["Message"]);
                // Before activation the password grant returns no token.
                Assert.False(Entrar(api, cpf, "abc123"));

                // Kept so the test can show that, after a resend, the earlier code is no longer
                // accepted.
                string primeiro = Codigo(celular);
                // The resend answer leaves the token and both contact fields null.
                var reenvio = Enviar(api, HttpMethod.Put, "api/usuario/updatetokenativacao?cpf=" + cpf, new { });
                Assert.All(new[] { "Token", "Email", "Celular" }, campo => Assert.Null((string)reenvio[campo]));
                // If the resent code happens to equal the first one, "0" is sent instead, so the
                // request still carries an invalid code.
                Assert.Equal("Código de ativação inválido.", (string)Enviar(api, HttpMethod.Put, "api/usuario/updateactive?cpf=" + cpf, new { Token = primeiro == Codigo(celular) ? "0" : primeiro })["Message"]);
                // The newest code, taken from the resend's SMS, activates the account.
                Enviar(api, HttpMethod.Put, "api/usuario/updateactive?cpf=" + cpf, new { Token = Codigo(celular) });

                Assert.True(Entrar(api, cpf, "abc123"));
                var existe = Enviar(api, HttpMethod.Get, "api/usuario/exist?cpf=" + cpf);
                Assert.True((bool)existe["Ativo"]);
                // Even for an active account the exist query leaves these fields null.
                Assert.All(new[] { "Token", "Email", "Celular", "DataNascimento" }, campo => Assert.Null((string)existe[campo]));
            }
        }

        [Fact]
        public void A2_PasswordRecovery_SendsTheCode_AndChangesThePassword()
        {
            using (var api = Api())
            {
                var (cpf, celular) = NovoUsuario(api);

                // As with activation, the recovery code goes out only by SMS and is null in the
                // response.
                var recuperacao = Enviar(api, HttpMethod.Put, "api/usuario/updatetokenrecuperacao?cpf=" + cpf, new { });
                Assert.Null((string)recuperacao["Token"]);
                string codigo = Codigo(celular);
                Assert.Equal($"Para recuperar sua senha no aplicativo Recarga Fácil utilize o código {codigo}.", UltimoSms(celular));
                // A password change without the recovery code is refused.
                Assert.Equal("Código de recuperação inválido.", (string)Enviar(api, HttpMethod.Put, "api/usuario/updatepassword?cpf=" + cpf, new { Senha = "nova456" })["Message"]);
                Enviar(api, HttpMethod.Put, "api/usuario/updatepassword?cpf=" + cpf, new { Senha = "nova456", Token = codigo });

                // After the change the old password no longer signs in and the new one does.
                Assert.False(Entrar(api, cpf, "abc123"));
                Assert.True(Entrar(api, cpf, "nova456"));
            }
        }

        [Fact]
        public void A3_Profile_IsChangedAndReadBack_WithTheReferenceData()
        {
            using (var api = Api())
            {
                var (cpf, celular) = NovoUsuario(api);

                // Name and e-mail are sent in mixed case to check how the API normalises them.
                Enviar(api, HttpMethod.Put, "api/usuario/put", new { Nome = "Nome Alterado", Sexo = false, DataNascimento = "1990-01-02", Email = $"Alt{cpf}@SelectDrop.com.br", Celular = celular });
                var usuario = Enviar(api, HttpMethod.Get, "api/usuario/get");
                // The name comes back upper-cased and the e-mail lower-cased.
                Assert.Equal("NOME ALTERADO", (string)usuario["Nome"]);
                Assert.Equal($"alt{cpf}@selectdrop.com.br", (string)usuario["Email"]);
                Assert.Equal(new DateTime(1990, 1, 2), (DateTime)usuario["DataNascimento"]);

                var parametros = Enviar(api, HttpMethod.Get, "api/usuario/getparametros");
                // These values come from the seeded reference tables: the boleto minimum, two
                // questions, client 1, a brand code and term 1.
                Assert.Equal(20m, (decimal)parametros["ValorMinimoBoleto"]);
                Assert.Equal(2, Enviar(api, HttpMethod.Get, "api/pergunta/get").Count());
                Assert.Equal("APP OBROLOR", (string)Enviar(api, HttpMethod.Get, "api/cliente/get/1")["Nome"]);
                Assert.Equal(3, (int)Enviar(api, HttpMethod.Get, "api/bandeira/get").Single(b => (string)b["Valor"] == "VISA")["ClearSaleCode"]);
                Assert.Equal(1, (int)Enviar(api, HttpMethod.Get, "api/termouso/get/1")["TermoUsoId"]);
            }
        }

        [Fact]
        public void A4_TransportCards_ValidatedAtThePartner_BalanceAndDelete()
        {
            using (var api = Api())
            {
                NovoUsuario(api);

                // The partner validates the card when it is saved and answers its type and top-up
                // limit.
                var cartao = Enviar(api, HttpMethod.Post, "api/cartaotransporte/post", new { CartaoTransporte = "71.12.00005678-9", Apelido = "Meu cartao" });
                Assert.Equal(2, (int)cartao["Tipo"]);
                Assert.Equal(100m, (decimal)cartao["ValorMax"]);
                // The nickname is stored upper-cased.
                Assert.Equal("MEU CARTAO", (string)Enviar(api, HttpMethod.Get, "api/cartaotransporte/get").Single()["Apelido"]);
                // A card can be validated without being saved; this one has a higher limit.
                Assert.Equal(300m, (decimal)Enviar(api, HttpMethod.Get, "api/cartaotransporte/validacartao?cartaoTransporte=71.06.00009012-3")["ValorMax"]);

                // the seeded card 1 is Maria's
                Assert.Equal("Cartão de Transporte não encontrado.", (string)Enviar(api, HttpMethod.Delete, "api/cartaotransporte/delete/1")["Message"]);
                // Deleting the user's own card succeeds and empties the list.
                Enviar(api, HttpMethod.Delete, "api/cartaotransporte/delete/" + (long)cartao["CartaoTransporteId"]);
                Assert.Empty(Enviar(api, HttpMethod.Get, "api/cartaotransporte/get"));

                // The balance query runs as the seeded user 12345678909, the owner of card 1.
                Assert.True(Entrar(api, "12345678909", "senha123"));
                var saldo = Enviar(api, HttpMethod.Get, "api/cartaotransporte/consultarsaldo?CartaoTransporteId=1");
                Assert.Equal(23.40m, (decimal)saldo["Saldo"]);
                Assert.Equal(50m, (decimal)saldo["SaldoVT"]);
            }
        }

        [Fact]
        public void A5_PaymentCards_KeepThePayZenToken_ChangeAndDelete()
        {
            using (var api = Api())
            {
                NovoUsuario(api);

                long id = NovoCartaoPagamento(api);
                // The card number is exchanged for a 32-character token that is stored in the row.
                Assert.Equal(32, ((string)Sql("SELECT TOKEN FROM RECAPP_FORMA_PAGAMENTO WHERE FORMA_PAGAMENTO_ID = @p0", id)).Length);
                Assert.Equal(1, (int)Enviar(api, HttpMethod.Get, "api/formapagamento/get/" + id)["TipoCartao"]);

                // Changing the card replaces its brand, type and number but keeps the same id.
                Enviar(api, HttpMethod.Put, "api/formapagamento/put/" + id, new { BandeiraId = 2, TipoCartao = 2, Numero = "5555 5555 5555 4444", Validade = "2031-09-01",
                                                                                 CodigoSeguranca = "321", Nome = "Teste App", Bandeira = new { Valor = "MASTERCARD", Validar = false } });
                Assert.Equal(32, ((string)Sql("SELECT TOKEN FROM RECAPP_FORMA_PAGAMENTO WHERE FORMA_PAGAMENTO_ID = @p0", id)).Length);
                var cartao = Enviar(api, HttpMethod.Get, "api/formapagamento/get").Single();
                Assert.Equal(id, (long)cartao["FormaPagamentoId"]);
                // The listing masks all but the last four digits.
                Assert.Equal("*** 4444", (string)cartao["Numero"]);
                Assert.Equal(2, (int)cartao["TipoCartao"]);
                Assert.Equal("Mastercard", (string)cartao["Bandeira"]["Bandeira"]);

                Assert.True(Entrar(api, "12345678909", "senha123"));
                // For another user the card doesn't exist, and both change and delete answer 404
                // rather than an error body, so Pedir is used.
                Assert.Equal(HttpStatusCode.NotFound, Pedir(api, HttpMethod.Put, "api/formapagamento/put/" + id, new { BandeiraId = 1, TipoCartao = 1, Numero = "4111 1111 1111 1111", Validade = "2030-08-01", CodigoSeguranca = "000", Nome = "Outro" }).StatusCode);
                Assert.Equal(HttpStatusCode.NotFound, Pedir(api, HttpMethod.Delete, "api/formapagamento/delete/" + id).StatusCode);
            }
        }

        [Fact]
        public void A6_BoletoRecharge_RegisteredAtBB_ListedAndGivenAsBase64_TransferRefused()
        {
            using (var api = Api())
            {
                var (cpf, _) = NovoUsuario(api);

                // A boleto recharge is answered Aguardando, and its partner row stays at 0.
                var recarga = Recarregar(api, 1, null, 30m);
                Assert.Equal("Aguardando", (string)recarga["SituacaoDesc"]);
                Assert.Equal(0, SituacaoNoParceiro(recarga["RecargaCartoesTransportes"][0]));
                var boleto = recarga["RecargaBoletos"].Single();
                // The registration sent for this boleto is found by the payer's CPF; its value and
                // digitable line must match the recharge.
                var registrado = Guardados("bb").Last(b => (string)b["numeroInscricaoPagador"] == cpf);
                Assert.Equal(30m, (decimal)registrado["valorOriginalTitulo"]);
                Assert.Equal((string)registrado["linhaDigitavel"], (string)boleto["LinhaDigitavel"]);

                var lista = Enviar(api, HttpMethod.Get, "api/recarga/get");
                Assert.Equal((string)boleto["LinhaDigitavel"], (string)lista.Single()["RecargaBoletos"][0]["LinhaDigitavel"]);
                // The base64 download is compared byte for byte with the file at CaminhoBoleto,
                // read from the test's own disk, so the server and the tests must share a
                // filesystem.
                var arquivo = Convert.FromBase64String((string)Enviar(api, HttpMethod.Get, "api/recarga/getboletobase64?recargaId=" + (long)recarga["RecargaId"]));
                Assert.Equal(File.ReadAllBytes((string)boleto["CaminhoBoleto"]), arquivo);
                // Switches api to a new user, who gets 404 for the first user's boleto.
                NovoUsuario(api);
                Assert.Equal(HttpStatusCode.NotFound, Pedir(api, HttpMethod.Get, "api/recarga/getboletobase64?recargaId=" + (long)recarga["RecargaId"]).StatusCode);

                // Boleto 2 is the transfer option, which is refused with an error in
                // ExceptionMessage.
                Assert.Equal("Atenção: A forma de pagamento transferência entre contas foi desabilitada temporariamente!",
                             (string)Enviar(api, HttpMethod.Post, "api/recarga/post", new { Boleto = 2, Total = 30m })["ExceptionMessage"]);
            }
        }

        [Fact]
        public void Recharge_CardPaid_IsPago_AndConfirmedAtThePartner()
        {
            using (var api = Api(true))
            {
                NovoUsuario(api);
                long cartao = NovoCartaoPagamento(api);
                // Tells the stub server to authorise the card payment that follows; the
                // refused-card test below makes no such call.
                using (var cliente = new HttpClient()) cliente.PostAsync(Stubs + "_stub/payzen/paid", new StringContent("")).Wait();

                var recarga = Recarregar(api, 0, cartao, 12.50m);

                // A paid recharge carries an authorisation, the status APA and a partner row at 1.
                Assert.Equal("Pago", (string)recarga["SituacaoDesc"]);
                Assert.NotNull((string)recarga["Autorizacao"]);
                Assert.Equal("APA", (string)recarga["ClearSaleStatus"]);
                Assert.Equal(1, SituacaoNoParceiro(recarga["RecargaCartoesTransportes"][0]));
            }
        }

        [Fact]
        public void Recharge_CardRefused_IsRecusado_AndCancelledAtThePartner()
        {
            using (var api = Api(true))
            {
                NovoUsuario(api);

                var recarga = Recarregar(api, 0, NovoCartaoPagamento(api), 15m);

                // The payment's refusal text reaches Erro, and the partner row is cancelled (2).
                Assert.Equal("Recusado", (string)recarga["SituacaoDesc"]);
                Assert.Equal("A transação foi recusada pelo controle dos riscos.", (string)recarga["Erro"]);
                Assert.Equal(2, SituacaoNoParceiro(recarga["RecargaCartoesTransportes"][0]));
            }
        }

        [Fact]
        public void Recharge_WithAnotherUsersCard_IsRefused_AndAFailureAfterThePartnerCancelsThere()
        {
            using (var api = Api())
            {
                // The first user registers a card; NovoUsuario then signs api in as a second user,
                // who tries to pay with it.
                NovoUsuario(api);
                long alheio = NovoCartaoPagamento(api);
                var (cpf, _) = NovoUsuario(api);

                // The foreign card is reported as not found, and the second user has no stored
                // recharge.
                Assert.Equal("Forma de pagamento não encontrada.", (string)Recarregar(api, 0, alheio, 11m)["ExceptionMessage"]);
                Assert.Empty(Enviar(api, HttpMethod.Get, "api/recarga/get"));

                // without a mobile number the boleto can't be prepared, after the partner recharge was made
                Enviar(api, HttpMethod.Put, "api/usuario/put", new { Nome = "Sem Celular", Email = $"sem{cpf}@example.com" });
                // The partner row already exists when the boleto fails, so the recharge ends
                // Recusado with that row cancelled.
                var recarga = Recarregar(api, 1, null, 30m);
                Assert.Equal("Recusado", (string)recarga["SituacaoDesc"]);
                Assert.Equal(2, SituacaoNoParceiro(recarga["RecargaCartoesTransportes"][0]));
            }
        }

        [Fact]
        public void Recharge_ClearSaleRejects_IsCancelledAtThePartner_WithoutPayment()
        {
            using (var api = Api(true))
            {
                NovoUsuario(api);
                // Counts the payments recorded so far, so that only the ones from this test are
                // searched.
                int pagamentos = Guardados("payzen").Count;

                // ClearSale's stand-in rejects totals of R$ 1.000,00 or more
                var recarga = Recarregar(api, 0, NovoCartaoPagamento(api), 250m, 250m, 250m, 250m);

                // Rejected by the anti-fraud check: status RPA, every card item cancelled at the
                // partner, and no new payment bearing the order id "ObroLor - <RecargaId>", so the
                // card was never charged.
                Assert.Equal("RPA", (string)recarga["ClearSaleStatus"]);
                Assert.Equal("Transação reprovada por politica de segurança.", (string)recarga["Erro"]);
                Assert.All(recarga["RecargaCartoesTransportes"], item => Assert.Equal(2, SituacaoNoParceiro(item)));
                Assert.DoesNotContain(Guardados("payzen").Skip(pagamentos), p => (string)p["orderId"] == "ObroLor - " + recarga["RecargaId"]);
            }
        }

        [Fact]
        public void GetProcessar_SettlesPendingCardPayments_PaidConfirmed_UnknownCancelled()
        {
            using (var api = Api())
            {
                var (_, celular) = NovoUsuario(api);
                long cartao = NovoCartaoPagamento(api);
                // two recharges placed at the partner and left pending, as a card payment that PayZen had not yet decided
                var pago = Recarregar(api, 1, null, 21m);
                var desconhecido = Recarregar(api, 1, null, 22m);
                // Direct SQL turns each recharge into a card payment (BOLETO 0) in SITUACAO 3 with
                // this user's card.
                foreach (var r in new[] { pago, desconhecido })
                    Sql("UPDATE RECAPP_RECARGA SET BOLETO = 0, SITUACAO = 3, FORMA_PAGAMENTO_ID = @p0 WHERE RECARGA_ID = @p1", cartao, (decimal)r["RecargaId"]);
                // PayZen authorised the first one later
                using (var cliente = new HttpClient())
                {
                    cliente.PostAsync(Stubs + "_stub/payzen/paid", new StringContent("")).Wait();
                    // A createPayment is sent straight to the stub under the first recharge's
                    // order id, so a payment exists for it and none exists for the second.
                    cliente.PostAsync(Stubs + "payzen/vads-ws/v5", new StringContent(
                        "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Header><shopId xmlns=\"http://v5.ws.vads.lyra.com/Header/\">12345678</shopId></soap:Header><soap:Body><createPayment>"
                        + "<paymentRequest><amount>2100</amount><currency>986</currency></paymentRequest><orderRequest><orderId>ObroLor - " + pago["RecargaId"] + "</orderId></orderRequest>"
                        + "<cardRequest><number>4111111111111111</number></cardRequest></createPayment></soap:Body></soap:Envelope>", Encoding.UTF8, "application/soap+xml")).Wait();
                }

                // Only the 200 of the settlement run is checked here; its effects are read back
                // from the list, the partner rows and the SMS log.
                Assert.Equal(HttpStatusCode.OK, Pedir(api, HttpMethod.Get, "api/recarga/getprocessar").StatusCode);

                var lista = Enviar(api, HttpMethod.Get, "api/recarga/get");
                // The first recharge settles Pago with an authorisation and a confirmed partner
                // row; the second, which the payment service doesn't know, ends Recusado with
                // "Transação não encontrada." and a cancelled row.
                var liquidada = lista.Single(r => (decimal)r["RecargaId"] == (decimal)pago["RecargaId"]);
                Assert.Equal("Pago", (string)liquidada["SituacaoDesc"]);
                Assert.NotNull((string)liquidada["Autorizacao"]);
                Assert.Equal(1, SituacaoNoParceiro(pago["RecargaCartoesTransportes"][0]));
                var recusada = lista.Single(r => (decimal)r["RecargaId"] == (decimal)desconhecido["RecargaId"]);
                Assert.Equal("Recusado", (string)recusada["SituacaoDesc"]);
                Assert.Equal("Transação não encontrada.", (string)recusada["Erro"]);
                Assert.Equal(2, SituacaoNoParceiro(desconhecido["RecargaCartoesTransportes"][0]));
                // Same number format as UltimoSms, but every message is kept, because each
                // recharge sends its own, with the value written as 21,00.
                string numero = "55" + new string(celular.Where(char.IsDigit).ToArray());
                var mensagens = Guardados("sms").Where(m => (string)m["to"] == numero).Select(m => (string)m["msg"]).ToList();
                Assert.Contains($"Recarga {pago["RecargaId"]} no valor de R$ 21,00 realizada com sucesso.", mensagens);
                Assert.Contains($"Recarga {desconhecido["RecargaId"]} no valor de R$ 22,00 não autorizado.", mensagens);
            }
        }
    }
}
