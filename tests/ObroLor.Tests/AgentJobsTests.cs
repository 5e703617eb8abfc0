using System;
using System.Collections.Generic;
using System.IO;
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
using ObroLor.Utils;
using Xunit;
using static ObroLor.Tests.Programa;

namespace ObroLor.Tests
{
    // POS agent jobs S1..S3 (PosCaixa, Relatorio, PosUsuario) through the API as WebApiConfig joins it, signed in with
    // client 6. Needs MariaDB, the stand-ins (BB, SMTP, Zenvia on 127.0.0.1:9100/2525). Each test makes its own agent
    // (its id is also the POS id) and POS user, so totals don't depend on other runs.
    public class AgentJobsTests
    {
        /// <summary>
        /// Seeded with the clock's seconds modulo 10,000,000 times 100, so a run starts at a fresh
        /// block of ids. When the seconds count ends in 0001234 the seed is 123400, and
        /// NovoAgente's first agent is 123401. The largest seed, 999999900, still fits in an int.
        /// </summary>
        private static int _id = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 10000000) * 100;
        private static readonly Random Sorteio = new Random();

        /// <summary>
        /// Asks the token endpoint for a password grant as POS-network client 6 and installs the
        /// access_token as the client's default Bearer header. Every later request then acts as
        /// this user until Entrar runs again, which S2 uses to switch agents and back.
        /// </summary>
        private static void Entrar(HttpClient api, string login, string senha)
        {
            var campos = new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["client_id"] = "6", ["client_secret"] = "obrolor-pos", ["username"] = login, ["password"] = senha
            };
            var token = (string)JObject.Parse(api.PostAsync("token", new FormUrlEncodedContent(campos)).Result.Content.ReadAsStringAsync().Result)["access_token"];
            api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        private static string Novo(int tamanho, Func<string, bool> valido)
        {
            string numero;
            // Digits are drawn independently, so leading zeros occur. With a validator the loop
            // redraws the whole string until it passes; with _ => true the first draw is kept.
            do numero = string.Concat(Enumerable.Range(0, tamanho).Select(_ => Sorteio.Next(10))); while (!valido(numero));
            return numero;
        }

        // agent (5% commission, minimum boleto 10,00, fee 2,50, due in 3 days) and an active POS user whose password is its CPF
        private static (int agente, string cpf) NovoAgente(HttpClient api, int pagBolCaixa, decimal limite = 1000m)
        {
            // Interlocked.Increment gives each agent a distinct id even when tests run at once,
            // and the same value fills AGENTE_ID and IDPESSOA.
            int agente = Interlocked.Increment(ref _id);
            // The address agente<id>@example.com is what Mail later searches for, so a test finds
            // the boleto mail of its own agent.
            Sql("INSERT INTO RECPOS_AGENTE (AGENTE_ID, AGENTETIPO_ID, IDPESSOA, EMAIL, CELULAR, OBSERVACAO, SITUACAO) VALUES (@p0, 1, @p0, @p1, '(11) 90000-0003', 'TESTE', 1)",
                agente, $"agente{agente}@example.com");
            Sql("INSERT INTO RECPOS_AGENTE_CFGT (AGENTE_ID, PERCCOMISSAO, BOLVALMIN, BOLVALMAX, BOLALERTA, BOLBLOQ, BOLVENCTODIA, BOLVALORTX, CREDITOVALLIMITE, PAGBOLCAIXA) VALUES (@p0, 5, 10, 1000, 0, 0, 3, 2.50, @p1, @p2)",
                agente, limite, pagBolCaixa);
            var cpf = Novo(11, Validation.ValidarCPF);
            // The POS user is created through the API before any Entrar, with a random valid CPF
            // and a mobile of "(11) 9" plus eight digits. Its AgenteId ties it to the new agent.
            Enviar(api, HttpMethod.Post, "api/posusuario/inserir", new { Nome = "Operador " + agente, CPFCNPJ = cpf, Email = $"op{agente}@example.com", Celular = "(11) 9" + Novo(8, _ => true), AgenteId = agente, Ativo = 1 });
            return (agente, cpf);
        }

        private static decimal Abrir(HttpClient api, int posId, string senha)
        {
            // The (decimal) cast of CaixaId throws when the open is refused. Tests therefore use
            // Abrir only where the open must succeed, and send the request themselves to check a
            // refusal.
            return (decimal)Enviar(api, HttpMethod.Post, "api/poscaixa/abrir", new { PosId = posId, DataAbertura = DateTime.Now, Senha = senha })["CaixaId"];
        }

        private static JToken Fechar(HttpClient api, int posId, DateTime data)
        {
            // Returns the whole answer, not just Data, so tests can read both the Message of a
            // refused or partial close and the totals under Data. FchAut 0 is sent on every close.
            return Enviar(api, HttpMethod.Put, "api/poscaixa/fechar", new { PosId = posId, DataFch = data, FchAut = 0 });
        }

        // a sale of the register as RealizarRecargaPOS writes it (situação 1 = confirmed)
        private static void Venda(int posId, decimal caixaId, int agente, decimal din, decimal cred = 0, decimal pix = 0, int situacao = 1)
        {
            // Each sale is committed in its own unit of work before the test closes or reports the
            // register, so the API's queries see it. CaixaId ties the sale to the register that
            // Abrir returned, while AtmCaixa_Id stays 1.
            using (var unitOfWork = new UnitOfWork())
            {
                unitOfWork.BeginTransaction();
                unitOfWork.AtmTransacaoRepository.Insert(new AtmTransacaoModel
                {
                    AtmTransacao_Id = unitOfWork.AtmTransacaoRepository.GetNewSequence(), Atm_Id = posId, AtmCaixa_Id = 1, Data = DateTime.Now,
                    ValDin = din, ValCred = cred, ValPix = pix, Tipo = 1, Situacao = situacao, IdParceiro = 1, TipoDisp = 1,
                    AgenteId = agente, UsuarioId = 1, CaixaId = caixaId
                });
                unitOfWork.Commit();
            }
        }

        private static JToken Mail(string para)
        {
            // The kept "to" is a list, so its JSON text is searched for the address as a
            // substring. The last match is the newest mail, or null when none was kept.
            return Guardados("mail").LastOrDefault(m => m["to"].ToString().Contains(para));
        }

        private static JToken Sms(string celular)
        {
            // The mobile number loses every non-digit and gains the 55 prefix before an exact
            // compare, so "(11) 912345678" becomes "5511912345678". The last such SMS is the
            // newest.
            return Guardados("sms").LastOrDefault(m => (string)m["to"] == "55" + new string(celular.Where(char.IsDigit).ToArray()));
        }

        [Fact]
        public void S1_Caixa_AbreListaEFecha_ComComissaoEBoletoDoBancoDoBrasilPorEmail()
        {
            using (var api = Programa.Api())
            {
                var (agente, cpf) = NovoAgente(api, pagBolCaixa: 0);
                Entrar(api, cpf, cpf);

                // The wrong register password is refused, and the refusal comes back as a Message
                // in the answer body.
                Assert.Equal("Senha inválida.", (string)Enviar(api, HttpMethod.Post, "api/poscaixa/abrir", new { PosId = agente, DataAbertura = DateTime.Now, Senha = "errada" })["Message"]);
                var caixaId = Abrir(api, agente, cpf);
                // A second open by the same user on the same POS is refused while the first is
                // open, and obtercaixaaberto then returns the first CaixaId.
                Assert.Equal("Já existe um caixa aberto para esse usuário e POS.", (string)Enviar(api, HttpMethod.Post, "api/poscaixa/abrir", new { PosId = agente, DataAbertura = DateTime.Now, Senha = cpf })["Message"]);
                Assert.Equal(caixaId, (decimal)Enviar(api, HttpMethod.Get, $"api/poscaixa/obtercaixaaberto?posId={agente}")["Data"]["CaixaId"]);

                Venda(agente, caixaId, agente, din: 100m);
                Venda(agente, caixaId, agente, din: 0, cred: 40m, pix: 20m);
                // Situação 2 marks the sale as not confirmed. The totals below (100 + 40 + 20 =
                // 160) show that its 999,00 is left out.
                Venda(agente, caixaId, agente, din: 999m, situacao: 2);

                // A close dated yesterday is refused and leaves the register open, which is why
                // the close dated today right after still works.
                Assert.Equal("A data de fechamento deve ser a data do dia. Sincronize a data e hora da sua POS.", (string)Fechar(api, agente, DateTime.Now.AddDays(-1))["Message"]);
                var fechamento = Fechar(api, agente, DateTime.Now)["Data"];

                // 160,00 sold, 5% = 8,00; the agent keeps 100,00 in cash: owes 92,00 + fee 2,50
                Assert.Equal(160m, (decimal)fechamento["ValTotal"]);
                Assert.Equal(8m, (decimal)fechamento["ValComissao"]);
                // Credit and PIX sales raise the total and the commission but not the amount owed,
                // which only the 100,00 in cash carries.
                Assert.Equal(94.5m, (decimal)fechamento["ValBoleto"]);
                Assert.NotNull(Enviar(api, HttpMethod.Get, $"api/poscaixa/get?caixaId={caixaId}")["DataFch"].Value<DateTime?>());

                using (var unitOfWork = new UnitOfWork())
                {
                    // The agent's ledger balance is -92, the debt without the 2,50 fee, which only
                    // the boleto adds.
                    Assert.Equal(-92m, unitOfWork.PosMovRepository.GetSaldoAgente(agente));
                    var boleto = unitOfWork.PosCaixaFchTituloCTRepository.GetBoletoPorCaixaId(caixaId);
                    Assert.Equal(94.5m, boleto.Valor);
                    // 001 is Banco do Brasil's bank code, which leads a bank boleto's linha
                    // digitável. With pagBolCaixa 0 the boleto's file is saved at CaminhoBoleto.
                    Assert.StartsWith("001", boleto.LinhaDigitavel);
                    Assert.True(File.Exists(boleto.CaminhoBoleto));
                }
                // "filename=" in the raw message shows that the mail to the agent carries an
                // attached file.
                Assert.Contains("filename=", (string)Mail($"agente{agente}@example.com")["raw"]);
            }
        }

        [Fact]
        public void S2_Relatorios_ParcialBoletoEmAbertoComImagemEReenvioPorEmail()
        {
            using (var api = Programa.Api())
            {
                // pagBolCaixa 1 gives a boleto paid at the POS, whose linha digitável is just its
                // id, as checked below.
                var (agente, cpf) = NovoAgente(api, pagBolCaixa: 1);
                Entrar(api, cpf, cpf);
                var caixaId = Abrir(api, agente, cpf);
                Venda(agente, caixaId, agente, din: 50m);

                // parcialcaixa reports the still-open register, where the single 50,00 cash sale
                // is both ValDin and ValTotal.
                var parcial = Enviar(api, HttpMethod.Get, $"api/relatorio/parcialcaixa?caixaId={caixaId}")["Data"];
                Assert.Equal(50m, (decimal)parcial["ValDin"]);
                Assert.Equal(50m, (decimal)parcial["ValTotal"]);
                // another agent's cash register is not shown
                var (outroAgente, outroCpf) = NovoAgente(api, pagBolCaixa: 1);
                // Entrar replaces the Bearer header, so the next request is made as the other
                // agent's user and the first register is not found. Entrar with cpf then switches
                // back to the first user.
                Entrar(api, outroCpf, outroCpf);
                Assert.Equal("Caixa não encontrado", (string)Enviar(api, HttpMethod.Get, $"api/relatorio/parcialcaixa?caixaId={caixaId}")["Message"]);
                Entrar(api, cpf, cpf);

                Fechar(api, agente, DateTime.Now);
                // Once the register is closed, the partial report refuses it instead of reporting
                // it.
                Assert.Equal("Caixa já fechado", (string)Enviar(api, HttpMethod.Get, $"api/relatorio/parcialcaixa?caixaId={caixaId}")["Message"]);

                // 50,00 in cash less 2,50 commission, plus the fee; paid at the POS: a Code39 image of the boleto's id
                var boleto = Enviar(api, HttpMethod.Get, "api/relatorio/obterboletosemabertos")["Data"].Single();
                // Single() on the line above needs exactly one open boleto for the signed-in
                // agent, which holds because this test made the agent.
                Assert.Equal(50.0, (double)boleto["Valor"]);
                // "iVBORw0KGgo" is the base64 form of the PNG file signature, so Imagem holds a
                // base64-encoded PNG.
                Assert.StartsWith("iVBORw0KGgo", (string)boleto["Imagem"]);
                // For a boleto paid at the POS, the linha digitável is the decimal text of
                // CaixaFechamentoTituloId.
                Assert.Equal((decimal)boleto["CaixaFechamentoTituloId"], decimal.Parse((string)boleto["LinhaDigitavel"]));

                Assert.Equal(0, (int)Enviar(api, HttpMethod.Get, $"api/relatorio/enviarboletoemail?caixaId={caixaId}")["Code"]);
                // The resent mail names the .png image in its raw MIME text.
                Assert.Contains(".png", (string)Mail($"agente{agente}@example.com")["raw"]);
            }
        }

        [Fact]
        public void S3_UsuarioPos_InsereAlteraTrocaSenhaPorTokenEApaga()
        {
            using (var api = Programa.Api())
            {
                // This user belongs to seeded agent 1 and is created without Entrar, so no agent
                // is made for it.
                var cpf = Novo(11, Validation.ValidarCPF);
                var celular = "(11) 9" + Novo(8, _ => true);
                var usuario = Enviar(api, HttpMethod.Post, "api/posusuario/inserir", new { Nome = "Novo operador", CPFCNPJ = cpf, Email = "Novo@Example.com", Celular = celular, AgenteId = 1, Ativo = 1 });
                int usuarioId = (int)usuario["UsuarioId"];
                // token reads the user's current Token from the database on every call, found by
                // CPF through ExistCpfCnpj, so after each change below it yields the new code.
                Func<string> token = () => { using (var unitOfWork = new UnitOfWork()) return unitOfWork.PosUsuarioRepository.ExistCpfCnpj(cpf).Token; };
                // Inserting the user sends an SMS whose text holds the activation token.
                Assert.Contains(token(), (string)Sms(celular)["msg"]);
                Assert.Contains(cpf, Enviar(api, HttpMethod.Get, "api/posusuario/get").Select(u => (string)u["CPFCNPJ"]));

                Enviar(api, HttpMethod.Put, "api/posusuario/alterar", new { UsuarioId = usuarioId, Nome = "Nome alterado", Email = "a@example.com", Celular = celular, AgenteId = 1 });
                // Nome is stored upper-cased, so "Nome alterado" reads back as "NOME ALTERADO".
                Assert.Equal("NOME ALTERADO", (string)Enviar(api, HttpMethod.Get, $"api/posusuario/get?usuarioId={usuarioId}")["Nome"]);

                Enviar(api, HttpMethod.Put, "api/posusuario/alterartokenativacao", new { CPFCNPJ = cpf });
                // alterartokenativacao stores a new token and texts it in the activation wording.
                // alterartokenrecuperacao below does the same in the recovery wording.
                Assert.Contains("ativação de sua conta no aplicativo Recarga Fácil utilize o código " + token(), (string)Sms(celular)["msg"]);
                // A random valid CPF that belongs to no user gets "Usuário não encontrado".
                Assert.Equal("Usuário não encontrado", (string)Enviar(api, HttpMethod.Put, "api/posusuario/alterartokenativacao", new { CPFCNPJ = Novo(11, Validation.ValidarCPF) })["Message"]);
                Enviar(api, HttpMethod.Put, "api/posusuario/alterartokenrecuperacao", new { CPFCNPJ = cpf });
                Assert.Contains("recuperar sua senha no aplicativo Recarga Fácil utilize o código " + token(), (string)Sms(celular)["msg"]);

                // A wrong token is refused, while the stored one passes with no Message.
                Assert.Equal("Código de Recuperação inválido", (string)Enviar(api, HttpMethod.Put, "api/posusuario/validartoken", new { CPFCNPJ = cpf, Token = "0" })["Message"]);
                Assert.Null(Enviar(api, HttpMethod.Put, "api/posusuario/validartoken", new { CPFCNPJ = cpf, Token = token() })["Message"]);
                // alterarsenha refuses a wrong token. With the stored token it sets the new
                // password, which Entrar then uses to sign in.
                Assert.Equal("Operação inválida", (string)Enviar(api, HttpMethod.Put, "api/posusuario/alterarsenha", new { CPFCNPJ = cpf, Token = "0", Senha = "nova123" })["Message"]);
                Enviar(api, HttpMethod.Put, "api/posusuario/alterarsenha", new { CPFCNPJ = cpf, Token = token(), Senha = "nova123" });
                Entrar(api, cpf, "nova123");
                Assert.NotNull(api.DefaultRequestHeaders.Authorization.Parameter);

                // Since Entrar replaced the header, the delete runs with this user's own token.
                // Afterwards get answers that the user is not found.
                Enviar(api, HttpMethod.Put, "api/posusuario/deletar", new { UsuarioId = usuarioId });
                Assert.Equal("Usuário não encontrado.", (string)Enviar(api, HttpMethod.Get, $"api/posusuario/get?usuarioId={usuarioId}")["Message"]);
            }
        }

        [Fact]
        public void UsuarioPos_Inserir_ConfereCpfECnpj()
        {
            using (var api = Programa.Api())
            {
                // inserir returns only the Message, which is null when the insert is accepted.
                // Ativo 0 makes an inactive user.
                Func<string, string> inserir = doc => (string)Enviar(api, HttpMethod.Post, "api/posusuario/inserir",
                    new { Nome = "Loja", CPFCNPJ = doc, Email = "loja@example.com", Celular = "(11) 98888-0000", AgenteId = 1, Ativo = 0 })["Message"];

                // Eleven digits are checked as a CPF, and these fail its check digits.
                Assert.Equal("CPF informado é inválido.", inserir("12345678900"));
                // Fourteen digits are checked as a CNPJ. These fail, while a random valid CNPJ
                // below is accepted.
                Assert.Equal("CNPJ informado é inválido.", inserir("11222333000100"));
                // This is the seeded POS user's CPF: valid, but already taken.
                Assert.Equal("Já existe um usuário cadastrado com o CPF informado.", inserir("86271383033"));
                Assert.Null(inserir(Novo(14, Validation.ValidarCnpj)));
            }
        }

        [Fact]
        public void Abrir_RecusaQuandoODevidoPassaOLimiteDeCredito()
        {
            using (var api = Programa.Api())
            {
                // A limit of 50,00 and one unconsolidated debit ('D') of 60,00 put the agent's
                // debt over the limit before any register exists, so abrir refuses.
                var (agente, cpf) = NovoAgente(api, pagBolCaixa: 1, limite: 50m);
                Sql("INSERT INTO RECPOS_MOV (MOV_ID, MOVTIPO_ID, AGENTE_ID, POS_ID, DATAMOV, DATALANC, DC, VALOR, CONSOLIDADO) VALUES (NEXTVAL(RECPOS_MOV_ID), 2, @p0, @p0, NOW(), NOW(), 'D', 60, 0)", agente);
                Entrar(api, cpf, cpf);

                Assert.Equal("Limite de crédito ultrapassado! Efetue o pagamento dos boletos para liberação do crédito.",
                    (string)Enviar(api, HttpMethod.Post, "api/poscaixa/abrir", new { PosId = agente, DataAbertura = DateTime.Now, Senha = cpf })["Message"]);
            }
        }

        [Fact]
        public void Fechar_SemBoletoQuandoODevidoFicaAbaixoDoMinimo()
        {
            using (var api = Programa.Api())
            {
                var (agente, cpf) = NovoAgente(api, pagBolCaixa: 0);
                Entrar(api, cpf, cpf);
                var caixaId = Abrir(api, agente, cpf);
                // A single 8,00 cash sale, too small for a boleto once the commission is taken.
                Venda(agente, caixaId, agente, din: 8m);

                // owes 8,00 - 0,40 = 7,60, below the agent's minimum of 10,00
                var fechamento = Fechar(api, agente, DateTime.Now);
                // The test uses EndsWith because the message may carry text before the
                // minimum-value notice. The close still answers with Data, with ValBoleto 0 and no
                // boleto, so resending by e-mail finds none.
                Assert.EndsWith("Valor devedor é menor que o mínino para geração do boleto.", (string)fechamento["Message"]);
                Assert.Equal(0m, (decimal)fechamento["Data"]["ValBoleto"]);
                Assert.Equal($"Boleto não encontrado para o caixa {caixaId}", (string)Enviar(api, HttpMethod.Get, $"api/relatorio/enviarboletoemail?caixaId={caixaId}")["Message"]);
            }
        }
    }
}
