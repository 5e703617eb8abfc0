/*
 * Drives the partner recharge service RecargaParceiro in process and checks the codigo_Ret codes
 * of validation, recharge, confirmation, balance and authentication calls. The last two tests
 * reach the service through the RecargaParceiroAPI SOAP client. Every call is signed with Senha,
 * an MD5 over user, password and the timestamp Agora, and that same Agora is passed alongside it.
 * Realizar creates a recharge and returns its uuid, which later steps confirm, cancel or reuse.
 * Two tests change the database directly through Programa.Sql to set up a card row and a stale
 * pending recharge.
 */
using System;
using System.Collections.Generic;
using ObroLor.Data.Models;
using ObroLor.Integration.RecargaParceiro;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using ObroLor.Parceiro;
using ObroLor.Parceiro.Classes;
using ObroLor.Utils;
using Xunit;

namespace ObroLor.Tests
{
    // The partner service (004) against MariaDB with db/parceiro.sql and the Prodata stand-in; the last two
    // tests reach it over SOAP through 003's RecargaParceiroAPI (scripts/start.sh serves it on 8081).
    public class ParceiroTests
    {
        private const string Usuario = "obrolorapp";
        private const string Cartao = "71.01.00001234-5";
        private readonly RecargaParceiro Servico = new RecargaParceiro();
        /// <summary>
        /// Agora is fixed once per test instance, so every hash and timestamp in a test agree.
        /// Shifting only the passed time by one second is enough to break authentication.
        /// </summary>
        private readonly DateTime Agora = DateTime.Now;

        private string Senha(string usuario = Usuario, string senha = "obrolor123")
        {
            // The hash covers user, then password, then the 14-digit yyyyMMddHHmmss stamp of
            // Agora. A wrong password or a mismatched stamp therefore both change it.
            return (usuario + senha + Agora.ToString("yyyyMMddHHmmss")).ToMD5();
        }

        private static string NovoUuid()
        {
            return Guid.NewGuid().ToString();
        }

        private string Realizar(string cartao = Cartao)
        {
            string uuid = NovoUuid();
            // Code 0 is asserted here, so a failed recharge stops the test before any step relies
            // on the uuid. The 10.50 sits inside the card's 2.00 to 150.00 limits.
            Assert.Equal(0, Servico.RealizarRecarga(Usuario, Senha(), uuid, Agora, 10.50m, cartao, 1).codigo_Ret);
            return uuid;
        }

        [Fact]
        public void ValidarRecarga_GivesHolderAndLimitsOfTheCard()
        {
            var retorno = Servico.ValidarRecarga(Usuario, Senha(), NovoUuid(), Agora, Cartao, 1);
            Assert.Equal(0, retorno.codigo_Ret);
            Assert.Equal("MARIA DA SILVA", retorno.nomePortadorCartao_Ret);
            Assert.Equal(2.00m, retorno.valorMinRec_Ret);
            Assert.Equal(150.00m, retorno.valorMaxRec_Ret);

            // ValidarRecarga2 looks the card up by internal code 1005678 instead of the printed
            // number. It returns the external number and the card type.
            var porInterno = Servico.ValidarRecarga2(Usuario, Senha(), NovoUuid(), Agora, 1005678m, 6);
            Assert.Equal(0, porInterno.codigo_Ret);
            Assert.Equal("71.12.00005678-9", porInterno.codExtCartao_Ret);
            Assert.Equal(2, porInterno.tipoCartao_Ret);
        }

        [Fact]
        public void ValidarRecarga_UnknownCard_Gives10()
        {
            Assert.Equal(10, Servico.ValidarRecarga(Usuario, Senha(), NovoUuid(), Agora, "71.01.99999999-9", 1).codigo_Ret);
            Assert.Equal(10, Servico.ValidarRecarga2(Usuario, Senha(), NovoUuid(), Agora, 999m, 6).codigo_Ret);

            // known to the database, unknown to the ticketing API (its number has 12 digits)
            Programa.Sql("INSERT IGNORE INTO RECCARTAO (CODCARTAO, CODINTCARTAO, TIPO, SITUACAO, USR_ID, USR_NAME, CPF, VALRECMAX) VALUES ('71.01.0000999-1', 1000999, 0, 1, 5009, 'SEM PRODATA', '52998224725', 150.00)");
            Assert.Equal(10, Servico.ValidarRecarga(Usuario, Senha(), NovoUuid(), Agora, "71.01.0000999-1", 1).codigo_Ret);
            Assert.Equal(10, Servico.ValidarRecarga2(Usuario, Senha(), NovoUuid(), Agora, 1000999m, 6).codigo_Ret);
        }

        [Fact]
        public void RealizarRecarga_TakesTheUuidOnce()
        {
            string uuid = Realizar();
            // Reusing a uuid already taken by RealizarRecarga is refused with 8, even through
            // RealizarRecarga2.
            Assert.Equal(8, Servico.RealizarRecarga2(Usuario, Senha(), uuid, Agora, 10.50m, Cartao, 6, 1).codigo_Ret);
        }

        [Fact]
        public void RealizarRecarga_AboveTheCardMaximum_Gives18()
        {
            // 150.01 is one cent above the 150.00 maximum that validation reports for this card,
            // and it gives 18.
            Assert.Equal(18, Servico.RealizarRecarga(Usuario, Senha(), NovoUuid(), Agora, 150.01m, Cartao, 1).codigo_Ret);
        }

        [Fact]
        public void ConfirmarRecarga_ConfirmsAPendingRechargeOnce()
        {
            string uuid = Realizar();
            Assert.Equal(0, Servico.ConfirmarRecarga(Usuario, Senha(), uuid, Agora, 1, 0).codigo_Ret);
            // Once the recharge is confirmed, a second confirmation of the same uuid gives 16.
            Assert.Equal(16, Servico.ConfirmarRecarga(Usuario, Senha(), uuid, Agora, 1, 0).codigo_Ret);
        }

        [Fact]
        public void ConfirmarRecarga_CancelsAPendingRecharge_AndKnowsNoOtherUuidOrAction()
        {
            string uuid = Realizar("71.12.00005678-9");
            // The arguments 2 and 0 give 22. The arguments 0 and 1 cancel the pending recharge.
            // After that, confirming gives 16, as for an already confirmed one, and a uuid never
            // used gives 15.
            Assert.Equal(22, Servico.ConfirmarRecarga(Usuario, Senha(), uuid, Agora, 2, 0).codigo_Ret);
            Assert.Equal(0, Servico.ConfirmarRecarga(Usuario, Senha(), uuid, Agora, 0, 1).codigo_Ret);
            Assert.Equal(16, Servico.ConfirmarRecarga(Usuario, Senha(), uuid, Agora, 1, 0).codigo_Ret);
            Assert.Equal(15, Servico.ConfirmarRecarga(Usuario, Senha(), NovoUuid(), Agora, 1, 0).codigo_Ret);
        }

        [Fact]
        public void LiberarRecargaProdata_RaisesAnOrderThatProdataDidNotConfirm()
        {
            string uuid = Realizar();
            Assert.Equal(0, Servico.ConfirmarRecarga(Usuario, Senha(), uuid, Agora, 1, 0).codigo_Ret);
            // left pending since yesterday here, though Prodata has it confirmed already
            Programa.Sql("UPDATE RECPARCEIRO_RECARGA SET SITUACAO = 0, DATAHORA = DATAHORA - INTERVAL 2 DAY WHERE UUID = @p0", uuid);

            // liberarRecargaProdata picks up the recharge that was confirmed and then pushed back
            // to pending. It throws a plain Exception whose message contains "Erro Prodata".
            Assert.Contains("Erro Prodata", Assert.Throws<Exception>(() => new Confirmacao().liberarRecargaProdata()).Message);
        }

        [Fact]
        public void ConsultarSaldo_GivesTheBalanceOfTheApplication()
        {
            var retorno = Servico.ConsultarSaldo(Usuario, Senha(), NovoUuid(), Agora, Cartao, 500, 1);
            Assert.Equal(0, retorno.codigo_Ret);
            // The balance and its time come back exactly as stored for the card.
            Assert.Equal(23.40m, retorno.valorsaldo_Ret);
            Assert.Equal(new DateTime(2024, 5, 10, 8, 30, 0), retorno.dataHoraSaldo_Ret);
            // The only change from the successful call is 505 in place of 500, and it gives 11.
            Assert.Equal(11, Servico.ConsultarSaldo(Usuario, Senha(), NovoUuid(), Agora, Cartao, 505, 1).codigo_Ret);
        }

        [Fact]
        public void ConsultarSaldoCPF_GivesBothBalancesToTheHolderOnly()
        {
            var retorno = Servico.ConsultarSaldoCPF(Usuario, Senha(), NovoUuid(), Agora, Cartao, "12345678909", 1);
            Assert.Equal(0, retorno.codigo_Ret);
            Assert.Equal(23.40m, retorno.valorsaldo_Ret);
            Assert.Equal(50.00m, retorno.valorsaldoVT_Ret);
            // The holder's CPF returns both balances. Any other CPF for the same card gives 10, as
            // for an unknown card.
            Assert.Equal(10, Servico.ConsultarSaldoCPF(Usuario, Senha(), NovoUuid(), Agora, Cartao, "98765432100", 1).codigo_Ret);
        }

        [Fact]
        public void Autenticacao_RefusesWrongPasswordStaleHashUnknownUserAndInactivePartner()
        {
            Assert.Equal(4, Servico.ValidarRecarga(Usuario, Senha(senha: "errada"), NovoUuid(), Agora, Cartao, 1).codigo_Ret);
            // The hash is built from Agora, but the call passes Agora plus one second, so the two
            // disagree and the result is 4.
            Assert.Equal(4, Servico.ValidarRecarga(Usuario, Senha(), NovoUuid(), Agora.AddSeconds(1), Cartao, 1).codigo_Ret);
            // The results are: an unknown user gives 2; a valid hash for a user whose partner is
            // inactive gives 6.
            Assert.Equal(2, Servico.ConsultarSaldo("ninguem", Senha("ninguem"), NovoUuid(), Agora, Cartao, 500, 1).codigo_Ret);
            Assert.Equal(6, Servico.ConsultarSaldo("parceiroinativo", Senha("parceiroinativo", "inativo123"), NovoUuid(), Agora, Cartao, 500, 1).codigo_Ret);
        }

        [Fact]
        public void RecargaParceiroAPI_CreatesAndConfirmsOverSoap()
        {
            var api = new RecargaParceiroAPI();
            // A random AtmTransacao_Id keeps each run's transaction apart from the ones made
            // before.
            var cartoes = new List<AtmTransacaoCTModel> { new AtmTransacaoCTModel { AtmTransacao_Id = new Random().Next(1000000, int.MaxValue), CT_Numero = Cartao, Valor = 12m } };
            api.RealizarRecarga(Usuario, "obrolor123", cartoes, 1);
            api.ConfirmarRecarga(Usuario, "obrolor123", cartoes);
            // Over SOAP, a repeated confirmation becomes a RecargaParceiroException carrying 16,
            // the same code the direct call returns.
            Assert.Equal(16, Assert.Throws<RecargaParceiroException>(() => api.ConfirmarRecarga(Usuario, "obrolor123", cartoes)).Code);
            // another partner's login signs its own calls: its password is accepted, and its partner is inactive
            Assert.Equal(6, Assert.Throws<RecargaParceiroException>(() => api.RealizarRecarga("parceiroinativo", "inativo123", cartoes, 1)).Code);
        }

        [Fact]
        public void RecargaParceiroAPI_ReadsBothBalancesOverSoap()
        {
            // The CPF is passed formatted here, yet it yields the same balances as the bare digits
            // in the direct ConsultarSaldoCPF test.
            var cartao = new RecargaParceiroAPI().ConsultaSaldoCpf(new CartaoTransporteModel { CartaoTransporteId = 1, CartaoTransporte = Cartao }, "123.456.789-09");
            Assert.Equal(23.40m, cartao.Saldo);
            Assert.Equal(new DateTime(2024, 5, 10, 8, 30, 0), cartao.DataHora);
            Assert.Equal(50.00m, cartao.SaldoVT);
        }
    }
}
