/*
 * Writes rows through UnitOfWork repositories and reads them back, once inside a transaction that
 * is rolled back and once committed under a forced culture, checking that dates, decimals and
 * quoted text survive the round trip. The rollback test opens a second UnitOfWork to prove that
 * nothing was kept; the culture test checks the stored values with Programa.Sql, outside the data
 * layer.
 */
using System;
using System.Globalization;
using ObroLor.Data;
using ObroLor.Data.Models;
using Xunit;

namespace ObroLor.Tests
{
    // The data layer against MariaDB (scripts/db.sh) through the project's own UnitOfWork and OracleServerConnection.
    public class DataTests
    {
        [Fact]
        public void UnitOfWork_InsertsWithSequenceAndToDate_ReadsBack_AndRollbackLeavesNothing()
        {
            // The time has seconds, so a date stored without them would fail the equality check.
            var data = new DateTime(2024, 5, 10, 14, 30, 15);
            decimal transacaoId;

            using (var unitOfWork = new UnitOfWork())
            {
                unitOfWork.BeginTransaction();
                // The id is taken from the repository's sequence before the insert, and the model
                // carries it in.
                transacaoId = unitOfWork.AtmTransacaoRepository.GetNewSequence();
                unitOfWork.AtmTransacaoRepository.Insert(new AtmTransacaoModel
                {
                    AtmTransacao_Id = transacaoId,
                    Atm_Id = 1,
                    AtmCaixa_Id = 1,
                    Data = data,
                    ValDin = 1234.56m,
                    Tipo = 1,
                    IdParceiro = 1,
                    VersaoPos = "D'1.0"
                });

                var transacao = unitOfWork.AtmTransacaoRepository.Find(transacaoId);
                Assert.Equal(transacaoId, transacao.AtmTransacao_Id);
                Assert.Equal(data, transacao.Data);
                Assert.Equal(1234.56m, transacao.ValDin);
                // The apostrophe in "D'1.0" must survive the insert unchanged.
                Assert.Equal("D'1.0", transacao.VersaoPos);
                Assert.Null(transacao.AtmSangria_Id);

                // Nothing is committed, so the second UnitOfWork below must not find the row.
                unitOfWork.Rollback();
            }

            using (var unitOfWork = new UnitOfWork())
            {
                // Find of a missing id returns an object with id 0, not null.
                Assert.Equal(0, unitOfWork.AtmTransacaoRepository.Find(transacaoId).AtmTransacao_Id);
            }
        }

        [Fact]
        public void AtmComissao_WritesItsDecimalsWithADot_UnderADotDecimalCulture()
        {
            var cultura = CultureInfo.CurrentCulture;
            // en-US is set on the current culture and restored in finally, so other tests keep
            // their own.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                decimal id;
                using (var unitOfWork = new UnitOfWork())
                {
                    unitOfWork.BeginTransaction();
                    id = unitOfWork.AtmComissaoRepository.GetNewSequence();
                    unitOfWork.AtmComissaoRepository.Insert(new AtmComissaoModel { AtmComissao_Id = id, AtmCaixa_Id = 1, Atm_Id = 1, IdParceiro = 1, Valor = 12.34m });
                    // The same Insert takes the detail model under the same commission id.
                    unitOfWork.AtmComissaoRepository.Insert(new AtmComissaoDetModel { AtmComissao_Id = id, TipoTransacao = 1, ValDin = 246.8m, PercDin = 5m, ValComissaoDin = 12.34m });
                    unitOfWork.Commit();
                }
                // The values are read back with raw SQL, so one written with the wrong separator
                // would show as a different number.
                Assert.Equal(12.34m, Convert.ToDecimal(Programa.Sql("SELECT VALOR FROM ATMCOMISSAO WHERE ATMCOMISSAO_ID = @p0", id)));
                Assert.Equal(246.8m, Convert.ToDecimal(Programa.Sql("SELECT VALDIN FROM ATMCOMISSAO_DET WHERE ATMCOMISSAO_ID = @p0", id)));
            }
            finally
            {
                CultureInfo.CurrentCulture = cultura;
            }
        }
    }
}
