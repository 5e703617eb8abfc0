/*
 * Exercises the kiosk and POS endpoints: configuration, card and mobile recharges with their cash,
 * TEF and Pix steps, the safe and its withdrawal with commissions, operator-card tokens, paper
 * alerts and the monitoring query. Fixtures are built straight in SQL or through UnitOfWork by
 * NovoAtm, NovoCartaoOperador and Transacao; Api returns a client with a bearer token, and
 * requests go through Post or Enviar. Outcomes are read from the response's Code, Message and
 * Data, from database rows, from the partner rows per card through Parceiro, and from the SMS,
 * mail and notification logs. New device, card and POS user ids come from the shared counter _id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Web.Http;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObroLor.Api;
using ObroLor.Data;
using ObroLor.Data.Models;
using Xunit;
using static ObroLor.Tests.Programa;

namespace ObroLor.Tests
{
    // ATM and POS device jobs D1..D8 (RecargaAtm, RecargaPix, Webhook, Impressao, Transacao) through the API as WebApiConfig
    // joins it, signed in as an ATM kiosk (client 2) or the seeded POS user (client 6). Needs MariaDB, the partner service
    // on 8081 and the stand-ins on 127.0.0.1:9100/2525. Each test makes its own device (a copy of ATM 1 of partner 1 with
    // its own id, serial, phone and mail), so totals don't depend on other runs.
    public class DeviceJobsTests
    {
        /// <summary>
        /// Whole seconds of DateTime.Now's ticks, mod 1,000,000, times 1000, plus 500. At a second
        /// count ending in 123456 the ids start at 123456501, so each run gets its own block of
        /// 1000, repeating only after a million seconds. Interlocked.Increment gives parallel tests
        /// distinct ids.
        /// </summary>
        private static int _id = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 1000000) * 1000 + 500;

        /// <summary>
        /// Defaults to the kiosk's client_credentials grant (client 2); passing a login and senha
        /// makes it the POS user's password grant. The header takes access_token from the token
        /// response.
        /// </summary>
        private static HttpClient Api(string grantType = "client_credentials", string clientId = "2", string segredo = "obrolor-atm", string login = null, string senha = null)
        {
            var api = Programa.Api();
            var campos = new Dictionary<string, string> { ["grant_type"] = grantType, ["client_id"] = clientId, ["client_secret"] = segredo };
            if (login != null) { campos["username"] = login; campos["password"] = senha; }
            var token = (string)JObject.Parse(api.PostAsync("token", new FormUrlEncodedContent(campos)).Result.Content.ReadAsStringAsync().Result)["access_token"];
            api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return api;
        }

        private static JToken Post(HttpClient api, string url, object corpo) => Enviar(api, HttpMethod.Post, url, corpo);

        // a copy of ATM 1 (partner 1) with its own id, serial, withdrawal limits and support contacts, with an open cash box
        private static (int atm, string serial, string celular, string email) NovoAtm(decimal valMinSangria = 50m, decimal valMaxSangria = 2000m, int tipoDisp = 0, int? usuarioAut = null)
        {
            // One id per device, which also names it, gives the serial "ATM-T<id>" and gives a
            // mobile from its last eight digits: 123456501 gives "(11) 923456501".
            int atm = Interlocked.Increment(ref _id);
            string serial = "ATM-T" + atm, celular = "(11) 9" + (atm % 100000000).ToString("D8"), email = $"suporte{atm}@example.com";
            // Copying through a temporary table keeps every column of ATM 1 except those the
            // UPDATE sets; the paper counter and alerts start at zero and the paper token at NULL.
            // The last statement opens cash box 1 for the new id with zero totals, the box that
            // Transacao writes into.
            Sql("CREATE TEMPORARY TABLE NOVO_ATM AS SELECT * FROM ATM WHERE ATM_ID = 1; " +
                "UPDATE NOVO_ATM SET ATM_ID = @p0, SERIAL = @p1, NOME = @p2, VALMINSANGRIA = @p3, VALMAXSANGRIA = @p4, TIPODISP = @p5, USUARIOAUT_ID = @p6, " +
                "SUPORTE_CELULAR = @p7, SUPORTE_EMAIL = @p8, CONT_BOBINA = 0, TOKEN_BOBINA = NULL, ALERTA_BOBINA_1 = 0, ALERTA_BOBINA_FIM = 0; " +
                "INSERT INTO ATM SELECT * FROM NOVO_ATM; " +
                "INSERT INTO ATMCAIXA_ATM (ATMCAIXA_ID, ATM_ID, DATAABERTURA, DATAENCERRAMENTO, VALDIN, VALDEB, VALCRED) VALUES (1, @p0, NOW(), NULL, 0, 0, 0)",
                atm, serial, "ATM TESTE " + atm, valMinSangria, valMaxSangria, tipoDisp, usuarioAut, celular, email);
            return (atm, serial, celular, email);
        }

        // an active operator card of partner 1
        private static (int cartao, string celular) NovoCartaoOperador()
        {
            // Operator card with password 1234, SITUACAO 1 and TOKEN_REQ 1, which D6 reads back as
            // RequerToken; its mobile follows the NovoAtm pattern.
            int cartao = Interlocked.Increment(ref _id);
            string celular = "(11) 9" + (cartao % 100000000).ToString("D8");
            Sql("INSERT INTO ATMCARTAO (ATMCARTAO_ID, IDPARCEIRO, NMOPERADOR, SENHA, SITUACAO, TOKEN_REQ, TOKEN_FONECEL, GERBOLSANGRIA) VALUES (@p0, 1, @p1, '1234', 1, 1, @p2, 0)",
                cartao, "OPERADOR " + cartao, celular);
            return (cartao, celular);
        }

        // a transaction as the device actions write it, with its banknotes
        private static decimal Transacao(int atm, int tipo, int situacao, decimal din = 0, decimal deb = 0, decimal cred = 0, (decimal valor, int qtd)[] cedulas = null)
        {
            // Writes the transaction with cash box 1 and partner 1 in its own committed
            // UnitOfWork, without going through the API. The tests use tipo 1 for recharges and 2
            // for cash-box fees, and situacao 1 for transactions that count and 0 for those that
            // don't (D5, D8).
            using (var unitOfWork = new UnitOfWork())
            {
                unitOfWork.BeginTransaction();
                var id = unitOfWork.AtmTransacaoRepository.GetNewSequence();
                unitOfWork.AtmTransacaoRepository.Insert(new AtmTransacaoModel
                {
                    AtmTransacao_Id = id, Atm_Id = atm, AtmCaixa_Id = 1, Data = DateTime.Now, ValDin = din, ValDeb = deb, ValCred = cred,
                    Tipo = tipo, Situacao = situacao, IdParceiro = 1, TipoDisp = 0
                });
                // A null cedulas writes no note rows; otherwise each note value and count becomes
                // one row.
                foreach (var c in cedulas ?? new (decimal, int)[0])
                    unitOfWork.AtmTransacaoDinRepository.Insert(new AtmTransacaoDinModel { AtmTransacao_Id = id, ValCedula = c.valor, QtdCedula = c.qtd });
                unitOfWork.Commit();
                return id;
            }
        }

        private static string Sms(string celular)
        {
            // Last SMS to "55" plus the mobile's digits, or null when none was sent, so a missing
            // alert fails the equality check instead of throwing.
            return (string)Guardados("sms").LastOrDefault(m => (string)m["to"] == "55" + new string(celular.Where(char.IsDigit).ToArray()))?["msg"];
        }

        private static string Mail(string para)
        {
            // Matches the recipient by substring of the "to" field and returns the subject.
            return (string)Guardados("mail").LastOrDefault(m => m["to"].ToString().Contains(para))?["subject"];
        }

        private static object Recarga(int atm, (string numero, decimal valor)[] cartoes, decimal din = 0, decimal deb = 0, decimal cred = 0, decimal pix = 0)
        {
            // The per-method totals are independent of the card values, which lets D2 send a total
            // that doesn't match the cards and get Code 103.
            return new
            {
                Atm_Id = atm, IdParceiro = 1, Tipo = 1, ValDin = din, ValDeb = deb, ValCred = cred, ValPix = pix, VersaoPos = "2.4.1",
                UsuarioAPIBil = "obrolorapp", SenhaAPIBil = "obrolor123",
                CartoesTransporte = cartoes.Select(c => new { CT_Numero = c.numero, Valor = c.valor })
            };
        }

        /// <summary>
        /// A device transaction's partner rows have UUIDs starting "&lt;transaction id&gt;-", so
        /// the LIKE picks all of them, and GROUP_CONCAT joins the column per card in UUID order,
        /// e.g. "6,6" for two cards. The format "0" drops the decimal part, so 12345m becomes
        /// "12345".
        /// </summary>
        private static object Parceiro(decimal transacao, string coluna) => Sql($"SELECT GROUP_CONCAT({coluna} ORDER BY UUID) FROM RECPARCEIRO_RECARGA WHERE UUID LIKE @p0", $"{transacao:0}-%");

        [Fact]
        public void D1_Configuracao_DoAtmEDaPos()
        {
            var (_, celular) = NovoCartaoOperador();
            var (atm, serial, _, _) = NovoAtm(valMaxSangria: 10m);
            // 20 in cash over a maximum of 10 fills the safe.
            Transacao(atm, 1, 1, din: 20m);
            using (var api = Api())
            {
                // AlertaCofreCheio asks for the full-safe alert, which the test finds as the last
                // SMS to the new operator card's mobile.
                var config = Post(api, "api/recargaatm/getatmconfig", new { Atm_Id = atm, Serial = serial, AlertaCofreCheio = true });
                Assert.Equal(0, (int)config["Code"]);
                Assert.Equal(20m, (decimal)config["Data"]["ValCofre"]);
                Assert.Equal("obrolorapp", (string)config["Data"]["UsuarioAPIBil"]);
                Assert.True((bool)config["Data"]["RecPix"]);
                Assert.Equal("Favor realizar sangria no ATM: ATM TESTE " + atm + ".", Sms(celular));
                // The serial must match the ATM's own.
                Assert.Equal("Atm não encontrado com esse serial", (string)Post(api, "api/recargaatm/getatmconfig", new { Atm_Id = atm, Serial = "X" + serial })["Message"]);
                // The GET form looks the device up by serial alone.
                Assert.Equal("ATM TESTE " + atm, (string)Enviar(api, HttpMethod.Get, $"api/recargaatm/getatmconfig?serial={serial}&alertaCofreCheio=false")["Data"]["Nome"]);
            }

            int autonomo = Interlocked.Increment(ref _id);
            // A POS owner user whose login is "A"+id; NovoAtm then links the POS device to it
            // through USUARIOAUT_ID.
            Sql("INSERT INTO RECPOS_USUARIO (USUARIO_ID, NOME, CPFCNPJ, EMAIL, CELULAR, SENHA, TOKEN, ATIVO, AGENTE_ID) VALUES (@p0, 'AUTONOMO', @p1, 'aut@example.com', '(11) 90000-0005', 'x', NULL, 1, 1)", autonomo, "A" + autonomo);
            var (pos, serialPos, _, _) = NovoAtm(tipoDisp: 1, usuarioAut: autonomo);
            // Signs in as the seeded POS user (client 6) with a password grant.
            using (var api = Api("password", "6", "obrolor-pos", "86271383033", "pos123"))
            {
                var url = $"api/recargaatm/getatmconfig?serial={serialPos}&alertaCofreCheio=false";
                Assert.Equal("Nenhum caixa aberto para esse usuário.", (string)Enviar(api, HttpMethod.Get, url)["Message"]);
                // Opens a cash box whose CAIXA_ID and POS_ID both equal the device id.
                Sql("INSERT INTO RECPOS_CAIXA (CAIXA_ID, AGENTE_ID, USUARIO_ID, POS_ID, DATAABERTURA, DATAFCH, FCHAUT) VALUES (@p0, 1, 1, @p0, NOW(), NULL, 0)", pos);
                Assert.Equal(1000m, (decimal)Enviar(api, HttpMethod.Get, url)["Data"]["ValorMaximoBoleto"]);

                using (var anonimo = Programa.Api())
                    Assert.Equal(HttpStatusCode.Unauthorized, anonimo.GetAsync($"api/recargaatm/getposconfig?serial={serialPos}").Result.StatusCode);
                var posConfig = Enviar(api, HttpMethod.Get, $"api/recargaatm/getposconfig?serial={serialPos}")["Data"];
                Assert.Equal("A" + autonomo, (string)posConfig["Login"]);
                // The login and token come from the owner user's row, not from the signed-in user.
                Assert.Equal((string)Sql("SELECT TOKEN FROM RECPOS_USUARIO WHERE USUARIO_ID = @p0", autonomo), (string)posConfig["Token"]);
            }
        }

        [Fact]
        public void D2_RecargaAtm_ValidaRealizaComCedulasConfirmaECancelaNoParceiro()
        {
            var (atm, _, _, _) = NovoAtm();
            using (var api = Api())
            {
                // The bare 13-digit number is answered formatted, with its top-up limit; a number
                // differing only in its last digit gets Code 10.
                var valida = Enviar(api, HttpMethod.Get, "api/recargaatm/validarcartao?cartaoTransporte=7112000056789&usuarioAPIBil=obrolorapp&senhaAPIBil=obrolor123");
                Assert.Equal("71.12.00005678-9", (string)valida["Data"]["CartaoTransporte"]);
                Assert.Equal(100m, (decimal)valida["Data"]["ValorMax"]);
                Assert.Equal(10, (int)Enviar(api, HttpMethod.Get, "api/recargaatm/validarcartao?cartaoTransporte=7112000056788&usuarioAPIBil=obrolorapp&senhaAPIBil=obrolor123")["Code"]);
                // The same card is also found by its internal number.
                Assert.Equal("71.12.00005678-9", (string)Enviar(api, HttpMethod.Get, "api/recargaatm/validarcartao_interno?numInterno=1005678&usuarioAPIBil=obrolorapp&senhaAPIBil=obrolor123")["Data"]["CartaoTransporte"]);

                // the total must equal the sum of the cards
                Assert.Equal(103, (int)Post(api, "api/recargaatm/realizarrecarga", Recarga(atm, new[] { ("7112000056789", 10m) }, din: 15m))["Code"]);
                // Cash of 15 for cards of 10 and 5 passes; each card gets its own partner row, so
                // the column lists have two entries.
                var dinheiro = (decimal)Post(api, "api/recargaatm/realizarrecarga", Recarga(atm, new[] { ("7112000056789", 10m), ("7106000090123", 5m) }, din: 15m))["Data"]["AtmTransacao_Id"];
                Assert.Equal("6,6", Parceiro(dinheiro, "CANAL"));
                Assert.Equal("1,1", Parceiro(dinheiro, "DINHEIRO"));

                // only 2, 5, 10, 20, 50 and 100 notes
                Assert.Equal("Campo ValCedula com valor inválido.", (string)Post(api, "api/recargaatm/setatmtransacaodin", new { AtmTransacao_Id = dinheiro, Cedulas = new[] { new { ValCedula = 3m, QtdCedula = 5 } } })["Message"]);
                // Notes of 10 and 5 sum to the cash of 15, as the next line checks.
                Assert.Equal(0, (int)Post(api, "api/recargaatm/setatmtransacaodin", new { AtmTransacao_Id = dinheiro, Cedulas = new[] { new { ValCedula = 10m, QtdCedula = 1 }, new { ValCedula = 5m, QtdCedula = 1 } } })["Code"]);
                Assert.Equal(15m, Convert.ToDecimal(Sql("SELECT SUM(VALCEDULA * QTDCEDULA) FROM ATMTRANSACAO_DIN WHERE ATMTRANSACAO_ID = @p0", dinheiro)));

                // Confirming moves the transaction to situation 1, and both partner rows with it.
                Assert.Equal(1, (int)Post(api, "api/recargaatm/confirmarrecarga", new { AtmTransacao_Id = dinheiro, UsuarioAPIBil = "obrolorapp", SenhaAPIBil = "obrolor123" })["Data"]["Situacao"]);
                Assert.Equal("1,1", Parceiro(dinheiro, "SITUACAO"));

                var debito = (decimal)Post(api, "api/recargaatm/realizarrecarga", Recarga(atm, new[] { ("7112000056789", 12m) }, deb: 12m))["Data"]["AtmTransacao_Id"];
                // Built as a JObject so that the missing NumeroCartao can be added after the first
                // refusal.
                var tef = JObject.FromObject(new { AtmTransacao_Id = debito, Autorizacao = "A1", AutorizacaoDataHora = DateTime.Now, TransacaoId = "T" + debito, Instituicao = "CIELO", ModPagamento = "DEBITO", NsuHost = "H1", NsuSiteF = "S1" });
                Assert.Equal("Campo NumeroCartao deve ser preenchido.", (string)Post(api, "api/recargaatm/setatmtransacaotef", tef)["Message"]);
                tef["NumeroCartao"] = "************1234";
                Assert.Equal(0, (int)Post(api, "api/recargaatm/setatmtransacaotef", tef)["Code"]);
                // A cancel needs a reason; with one, the single partner row goes to 2 and the
                // reason is stored in ERRO.
                Assert.Equal("Motivo do cancelamento não informado.", (string)Post(api, "api/recargaatm/cancelarrecarga", new { AtmTransacao_Id = debito })["Message"]);
                Assert.Equal(0, (int)Post(api, "api/recargaatm/cancelarrecarga", new { AtmTransacao_Id = debito, MotivoCancelamento = "TEF negado", UsuarioAPIBil = "obrolorapp", SenhaAPIBil = "obrolor123" })["Code"]);
                Assert.Equal("2", Parceiro(debito, "SITUACAO"));
                Assert.Equal("TEF negado", (string)Sql("SELECT ERRO FROM ATMTRANSACAO WHERE ATMTRANSACAO_ID = @p0", debito));
            }
        }

        [Fact]
        public void D2_RecargaPos_NoCaixaDoOperadorComTefDeCredito()
        {
            var (pos, _, _, _) = NovoAtm(tipoDisp: 1);
            using (var api = Api("password", "6", "obrolor-pos", "86271383033", "pos123"))
            {
                var pedido = Recarga(pos, new[] { ("7101000012345", 12m), ("7106000090123", 8m) }, deb: 20m);
                // Code 105 while the operator has no open cash box.
                Assert.Equal(105, (int)Post(api, "api/recargaatm/realizarrecargapos", pedido)["Code"]);
                Sql("INSERT INTO RECPOS_CAIXA (CAIXA_ID, AGENTE_ID, USUARIO_ID, POS_ID, DATAABERTURA, DATAFCH, FCHAUT) VALUES (@p0, 1, 1, @p0, NOW(), NULL, 0)", pos);

                var transacao = Post(api, "api/recargaatm/realizarrecargapos", pedido)["Data"];
                var id = (decimal)transacao["AtmTransacao_Id"];
                // CaixaId is the box just opened, whose id equals the device id.
                Assert.Equal((decimal)pos, (decimal)transacao["CaixaId"]);
                Assert.Equal("2.4.1", (string)Sql("SELECT VERSAO_POS FROM ATMTRANSACAO WHERE ATMTRANSACAO_ID = @p0", id));
                Assert.Equal("3,3", Parceiro(id, "CANAL"));

                // The request was paid by debit; a TEF with DebitoCredito "C" moves the 20 into
                // VALCRED.
                Assert.Equal(0, (int)Post(api, "api/recargaatm/setpostransacaotef", new { AtmTransacao_Id = id, Autorizacao = "P9", AutorizacaoDataHora = DateTime.Now, TransacaoId = "PT" + id, Instituicao = "REDE", ModPagamento = "CREDITO", NsuHost = "PH", NsuSiteF = "PS", DebitoCredito = "C" })["Code"]);
                Assert.Equal(20m, Convert.ToDecimal(Sql("SELECT VALCRED FROM ATMTRANSACAO WHERE ATMTRANSACAO_ID = @p0", id)));

                Assert.Equal(0, (int)Post(api, "api/recargaatm/confirmarrecarga", new { AtmTransacao_Id = id, UsuarioAPIBil = "obrolorapp", SenhaAPIBil = "obrolor123" })["Code"]);
                Assert.Equal("1,1", Parceiro(id, "SITUACAO"));
            }
        }

        [Fact]
        public void D3_Pix_QrCodeWebhookNotificaEConfirmaDepoisDePago()
        {
            var (atm, serial, _, _) = NovoAtm();
            using (var api = Api())
            {
                // the ATM total counts the Pix value too
                var id = (decimal)Post(api, "api/recargaatm/realizarrecarga", Recarga(atm, new[] { ("7112000056789", 18.5m) }, pix: 18.5m))["Data"]["AtmTransacao_Id"];
                // VALPIX stores the Pix part of the total.
                Assert.Equal(18.5m, Convert.ToDecimal(Sql("SELECT VALPIX FROM ATMTRANSACAO WHERE ATMTRANSACAO_ID = @p0", id)));

                // An unknown transaction id is refused with a message.
                Assert.Equal("Transação não encontrada", (string)Post(api, "api/recargapix/gerarqrcodepix", new { AtmTransacao_Id = -1m, NumeroSerial = serial })["Message"]);
                var qr = Post(api, "api/recargapix/gerarqrcodepix", new { AtmTransacao_Id = id, NumeroSerial = serial })["Data"];
                Assert.Equal(18.5m, (decimal)qr["TransacaoPixValor"]);
                Assert.StartsWith("iVBORw0KGgo", (string)qr["TransacaoPixBase64"]);
                // The integration id links the webhook and the stub's payment status to this QR
                // code.
                var integracao = (string)qr["TransacaoPixIntegrationId"];

                Assert.Equal("Transação pix não encontrada", (string)Post(api, "api/webhook/pix", new { integration_id = "x" + integracao })["Message"]);
                // The PAID webhook notifies the device, which is found by serial in the
                // notification log.
                Assert.Equal(0, (int)Post(api, "api/webhook/pix", new { integration_id = integracao, data = new { status = "PAID" } })["Code"]);
                Assert.Contains(Guardados("notificacao"), n => (string)n["numeroSerial"] == serial);

                // Confirmation still fails after the webhook; it passes once the stub marks the
                // integration id paid.
                Assert.Equal("Pagamento não realizado", (string)Post(api, "api/recargapix/confirmarrecebimentoqrcodepix", new { AtmTransacao_Id = id, NumeroSerial = serial })["Message"]);
                using (var cliente = new WebClient()) cliente.UploadString("http://127.0.0.1:9100/_stub/bigpag/paid?integration_id=" + integracao, "");
                var pago = Post(api, "api/recargapix/confirmarrecebimentoqrcodepix", new { AtmTransacao_Id = id, NumeroSerial = serial });
                Assert.Equal((int)AtmTransacaoPixSituacao.Pago, (int)pago["Data"]["Situacao"]);
            }
        }

        [Fact]
        public void D4_RecargaCelular_OperadoraRealizaConfirmaECancela()
        {
            var (atm, _, _, _) = NovoAtm();
            using (var api = Api())
            {
                // The operator is looked up by phone; the code it returns is the one used in the
                // requests below.
                Assert.Equal(553097, (int)Enviar(api, HttpMethod.Get, "api/recargaatm/getoperadora?fone=(11)98765-4321")["Operadora"]);

                object Celular(decimal din, decimal deb) => new { Atm_Id = atm, IdParceiro = 1, Tipo = 2, ValDin = din, ValDeb = deb, Celular = new { Cel_Numero = "11987654321", Cel_Operadora = 553097, Valor = 20m } };
                // Cash of 15 against a top-up of 20 gives 103, the total mismatch.
                Assert.Equal(103, (int)Post(api, "api/recargaatm/realizarrecargacel", Celular(15m, 0))["Code"]);
                var id = (decimal)Post(api, "api/recargaatm/realizarrecargacel", Celular(20m, 0))["Data"]["AtmTransacao_Id"];
                // The mobile is stored in ATMTRANSACAO_CEL as sent.
                Assert.Equal("11987654321", (string)Sql("SELECT CEL_NUMERO FROM ATMTRANSACAO_CEL WHERE ATMTRANSACAO_ID = @p0", id));
                Assert.Equal(1, (int)Post(api, "api/recargaatm/confirmarrecargacel", new { AtmTransacao_Id = id })["Data"]["Situacao"]);

                // A debit top-up is cancelled instead, which needs a reason and ends at situation
                // 2.
                var outra = (decimal)Post(api, "api/recargaatm/realizarrecargacel", Celular(0, 20m))["Data"]["AtmTransacao_Id"];
                Assert.Equal("Motivo do cancelamento não informado.", (string)Post(api, "api/recargaatm/cancelarrecargacel", new { AtmTransacao_Id = outra })["Message"]);
                Assert.Equal(2, (int)Post(api, "api/recargaatm/cancelarrecargacel", new { AtmTransacao_Id = outra, MotivoCancelamento = "Desistiu" })["Data"]["Situacao"]);
            }
        }

        [Fact]
        public void D5_CofreESangria_ComissaoPorFormaDePagamentoECedulas()
        {
            var (atm, _, _, _) = NovoAtm(valMinSangria: 10m);
            // partner 1 rates: recharges (tipo 1) din 2,5% deb 1,5% cred 3%; cash-box fees (tipo 2) din 1%
            Transacao(atm, 1, 1, din: 40m, cedulas: new[] { (20m, 2) });
            Transacao(atm, 1, 1, deb: 20m);
            Transacao(atm, 1, 1, cred: 10m);
            Transacao(atm, 2, 1, din: 10m, cedulas: new[] { (10m, 1) });
            // A situacao 0 transaction, counted neither in the safe nor in the commissions.
            Transacao(atm, 1, 0, din: 100m, cedulas: new[] { (100m, 1) });
            using (var api = Api())
            {
                var cofre = Post(api, "api/recargaatm/getatmcofre", new { Atm_Id = atm })["Data"];
                // The safe holds only confirmed cash, 40 + 10 = 50, in two note values (20 and
                // 10); debit, credit and the 100 at situacao 0 stay out.
                Assert.Equal(50m, (decimal)cofre["Valor"]);
                Assert.Equal(2, cofre["Cedulas"].Count());

                var sangria = new { Atm_Id = atm, AtmCartao_Id = 9000001m, IdParceiro = 1, ValorSangria = 49m };
                // The withdrawal must equal the safe exactly, so 49 is refused.
                Assert.Equal("O valor identificado no cofre diverge do valor informado da sangria.", (string)Post(api, "api/recargaatm/setatmsangria", sangria)["Message"]);
                var recibo = Post(api, "api/recargaatm/setatmsangria", new { Atm_Id = atm, AtmCartao_Id = 9000001m, IdParceiro = 1, ValorSangria = 50m })["Data"];
                // 40 × 2.5% = 1.00, 20 × 1.5% = 0.30 and 10 × 3% = 0.30, plus the fee 10 × 1% =
                // 0.10, totalling 1.70.
                Assert.Equal(1.70m, (decimal)recibo["ValorComissao"]);
                // The receipt's notes, as "value:count" strings, are sorted so the comparison
                // ignores order.
                Assert.Equal(new[] { "10:1", "20:2" }, recibo["Cedulas"].Select(c => $"{(decimal)c["ValCedula"]:0}:{(int)c["QtdCedula"]}").OrderBy(c => c));
                // Reads one commission column from this ATM's detail row of the given tipo.
                decimal Det(int tipo, string coluna) => Convert.ToDecimal(Sql($"SELECT D.{coluna} FROM ATMCOMISSAO_DET D JOIN ATMCOMISSAO C ON C.ATMCOMISSAO_ID = D.ATMCOMISSAO_ID WHERE C.ATM_ID = @p0 AND D.TIPOTRANSACAO = @p1", atm, tipo));
                Assert.Equal(new[] { 1.00m, 0.30m, 0.30m, 0.10m }, new[] { Det(1, "VALCOMISSAODIN"), Det(1, "VALCOMISSAODEB"), Det(1, "VALCOMISSAOCRED"), Det(2, "VALCOMISSAODIN") });
                // After the withdrawal the safe reads 0.
                Assert.Equal(0m, (decimal)Post(api, "api/recargaatm/getatmcofre", new { Atm_Id = atm })["Data"]["Valor"]);
            }
        }

        [Fact]
        public void D6_CartaoOperador_SenhaETokenPorSmsQueExpira()
        {
            var (cartao, celular) = NovoCartaoOperador();
            using (var api = Api())
            {
                // A password is required.
                Assert.Equal("Campo Senha deve ser preenchido.", (string)Post(api, "api/recargaatm/setpasswordatmcartao", new { AtmCartao_Id = cartao })["Message"]);
                Post(api, "api/recargaatm/setpasswordatmcartao", new { AtmCartao_Id = cartao, Senha = "4321" });
                var operador = Enviar(api, HttpMethod.Get, $"api/recargaatm/validarcartao_interno?numInterno={cartao}&usuarioAPIBil=obrolorapp&senhaAPIBil=obrolor123")["Data"];
                Assert.Equal("4321", (string)operador["SenhaOperador"]);
                // RequerToken is set because the card was created with TOKEN_REQ 1.
                Assert.True((bool)operador["RequerToken"]);

                Assert.Equal(0, (int)Post(api, "api/recargaatm/gettokenatmcartao", new { AtmCartao_Id = cartao })["Code"]);
                // The SMS starts with "Token: ", followed by the six-character token.
                var token = Sms(celular).Substring("Token: ".Length, 6);
                // The wrong token is chosen so that it always differs from the real one.
                Assert.Equal("Token Inválido.", (string)Post(api, "api/recargaatm/checktokenatmcartao", new { AtmCartao_Id = cartao, token = token == "000000" ? "000001" : "000000" })["Message"]);
                Assert.Equal(0, (int)Post(api, "api/recargaatm/checktokenatmcartao", new { AtmCartao_Id = cartao, token })["Code"]);

                // the token is valid for 2 minutes
                Sql("UPDATE ATMCARTAO SET TOKEN_DATAVAL = NOW() - INTERVAL 1 SECOND WHERE ATMCARTAO_ID = @p0", cartao);
                // With the expiry moved one second into the past, the same token is reported as
                // expired.
                Assert.Equal("Token Expirado.", (string)Post(api, "api/recargaatm/checktokenatmcartao", new { AtmCartao_Id = cartao, token })["Message"]);
            }
        }

        [Fact]
        public void D7_StatusEBobina_AvisosPorEmailESmsETrocaComToken()
        {
            var (atm, _, celular, email) = NovoAtm();
            using (var api = Api())
            {
                // roll of 100 units, alert at 80%: four closings (20 units each) reach it
                for (int i = 0; i < 4; i++)
                    Assert.Equal(0, (int)Post(api, "api/impressao/registrarimpressao", new { AtmId = atm, ImpressaoRelatorio = 3 })["Code"]);
                // The fourth closing report reaches the alert, sent by mail to the support address
                // and by SMS to the support mobile that NovoAtm set.
                Assert.Equal("Atenção: Bobina acabando - ATM TESTE " + atm, Mail(email));
                Assert.Equal("Atenção: Bobina acabando - ATM TESTE " + atm, Sms(celular));

                var log = JObject.FromObject(new { Atm_Id = atm, DataHora = DateTime.Now, Imp_Papel_Sta = 3, Imp_Tampa_Sta = 0, PinPad_Sta = 1, Noteiro_Sta = 1, PinPad_Hab = 1, Noteiro_Hab = 1 });
                // A log with Imp_Papel_Sta 3 is refused with Code 109; with 1 it is accepted and
                // reports the roll as finished.
                Assert.Equal(109, (int)Post(api, "api/recargaatm/setatmlog", log)["Code"]);
                log["Imp_Papel_Sta"] = 1;
                Assert.Equal(0, (int)Post(api, "api/recargaatm/setatmlog", log)["Code"]);
                Assert.Equal("Atenção: Bobina acabou - ATM TESTE " + atm, Mail(email));
                Assert.Equal("Atenção: Bobina acabou - ATM TESTE " + atm, Sms(celular));

                // Changing the roll needs a token, which is obtained with the ATM's password.
                Assert.Equal("Token inválido", (string)Post(api, "api/impressao/trocarbobina", new { AtmId = atm })["Message"]);
                Assert.Equal("Senha inválida", (string)Post(api, "api/impressao/gerartokenbobina", new { AtmId = atm, Senha = "9999" })["Message"]);
                Assert.Equal(0, (int)Post(api, "api/impressao/gerartokenbobina", new { AtmId = atm, Senha = "1234" })["Code"]);
                Assert.Equal(0, (int)Post(api, "api/impressao/trocarbobina", new { AtmId = atm, Token = "1234" })["Code"]);
                // After the change the counter and both alert flags sum to 0.
                Assert.Equal(0, Convert.ToInt32(Sql("SELECT CONT_BOBINA + ALERTA_BOBINA_1 + ALERTA_BOBINA_FIM FROM ATM WHERE ATM_ID = @p0", atm)));
            }
        }

        [Fact]
        public void D8_Monitoramento_UltimaConfirmadaComTokenFixo()
        {
            var (atm, serial, _, _) = NovoAtm();
            Transacao(atm, 1, 1, din: 10m);
            // The last confirmed transaction is this 12 debit; the later one at situacao 0 must be
            // skipped.
            var ultima = Transacao(atm, 1, 1, deb: 12m);
            Transacao(atm, 1, 0, din: 5m);
            using (var api = Api())
            {
                var pedido = new HttpRequestMessage(HttpMethod.Get, "api/transacao/getlastconfirm?serialNumber=" + serial);
                // The endpoint checks a fixed Token header; with a wrong value it answers 401 even
                // though the client carries a bearer token.
                pedido.Headers.Add("Token", "obrolor-monitor-7f3c9a");
                Assert.Equal(ultima, (decimal)JObject.Parse(api.SendAsync(pedido).Result.Content.ReadAsStringAsync().Result)["AtmTransacao_Id"]);

                var errado = new HttpRequestMessage(HttpMethod.Get, "api/transacao/getlastconfirm?serialNumber=" + serial);
                errado.Headers.Add("Token", "errado");
                Assert.Equal(HttpStatusCode.Unauthorized, api.SendAsync(errado).Result.StatusCode);
            }
        }
    }
}
