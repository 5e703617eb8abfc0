/*
 * Keeps the RECPOS_MOV ledger of movements per agent and POS. Inserir records a debit or credit as
 * unconsolidated. GetSaldo and GetSaldoAgente net the unconsolidated rows, per pair and per agent
 * respectively. Consolidar flags a pair's rows so they drop out of both balances. Movement ids and
 * identifiers come from two separate sequences.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class PosMovRepository : IPosMovRepository
    {
        protected readonly IBaseConnection Connection;

        public PosMovRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Insert

        /// <summary>
        /// INSERT
        /// </summary>
        /// <param name="model"></param>
        public void Inserir(PosMovModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO RECPOS_MOV (MOV_ID, MOVTIPO_ID, AGENTE_ID, POS_ID, DATAMOV, DATALANC, DC, VALOR, IDENTIFICADOR, HISTORICO, CAIXA_FCHT_ID, CAIXA_FCHT_TIT_ID, CONSOLIDADO) VALUES (");
            strSql.AppendFormat("{0}, ", model.MovId);
            strSql.AppendFormat("{0}, ", model.MovTipoId);
            strSql.AppendFormat("{0}, ", model.AgenteId);
            strSql.AppendFormat("{0}, ", model.PosId);
            // Both timestamps pass through TO_DATE with a mask that matches the .NET format
            // string, so the time is kept to the second.
            strSql.AppendFormat("{0}, ", "TO_DATE('" + model.DataMov.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            strSql.AppendFormat("{0}, ", "TO_DATE('" + model.DataLanc.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.DC));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Valor));
            // Identificador is written as formatted, without ToQuote, unlike most of the
            // surrounding fields.
            strSql.AppendFormat("{0}, ", model.Identificador);
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Historico));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CaixaFchtId));
            // CONSOLIDADO is always inserted as 0, so each new movement counts toward GetSaldo and
            // GetSaldoAgente until Consolidar runs.
            strSql.AppendFormat("{0}, 0) ", QuoteInject.ToQuote(model.CaixaFchtTitId));

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion

        #region GetSaldo

        public decimal GetSaldo(decimal agenteId, decimal posId)
        {
            StringBuilder strSql = new StringBuilder();

            // Rows with DC 'D' count as negative; every other DC value, NULL included, counts as
            // positive. Example: a credit of 100 and a debit of 30 give 70. COALESCE turns an
            // empty sum into 0, so decimal.Parse always receives a number.
            strSql.Append(" SELECT COALESCE(SUM(CASE WHEN DC = 'D' THEN -VALOR ELSE VALOR END),0) AS SALDO ");
            strSql.Append(" FROM RECPOS_MOV ");
            strSql.Append(" WHERE CONSOLIDADO = 0 ");
            strSql.AppendFormat(" AND AGENTE_ID = {0} ", agenteId);
            strSql.AppendFormat(" AND POS_ID = {0} ", posId);


            using (IDataReader dr = Connection.ExecuteDataReader(strSql.ToString()))
            {
                if (dr.Read())
                {
                    return decimal.Parse(dr["SALDO"].ToString());
                }
            }

            return decimal.Zero;
        }

        #endregion

        #region GetSaldoAgente

        public decimal GetSaldoAgente(decimal agenteId)
        {
            StringBuilder strSql = new StringBuilder();

            // Nets movements the same way as GetSaldo, but across all POS of the agent.
            strSql.Append(" SELECT COALESCE(SUM(CASE WHEN DC = 'D' THEN -VALOR ELSE VALOR END),0) AS SALDO ");
            strSql.Append(" FROM RECPOS_MOV ");
            strSql.Append(" WHERE CONSOLIDADO = 0 ");
            strSql.AppendFormat(" AND AGENTE_ID = {0} ", agenteId);


            using (IDataReader dr = Connection.ExecuteDataReader(strSql.ToString()))
            {
                if (dr.Read())
                {
                    return decimal.Parse(dr["SALDO"].ToString());
                }
            }

            return decimal.Zero;
        }

        #endregion

        #region GetNewSequence

        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECPOS_MOV_ID");
        }

        #endregion

        #region GetNewIdentificador

        public int GetNewIdentificador()
        {
            // Convert.ToInt32 throws OverflowException once the sequence value exceeds
            // int.MaxValue, which is 2147483647.
            return Convert.ToInt32(Connection.NextSequence("RECPOS_MOV_IDENTIFICADOR"));
        }

        #endregion

        #region Consolidar

        /// <summary>
        /// Consolidar movimento
        /// </summary>
        /// <param name="agenteId"></param>
        /// <param name="posId"></param>
        public void Consolidar(decimal agenteId, decimal posId)
        {
            // Sets CONSOLIDADO = 1 on every row of the pair, including rows already consolidated.
            // After this, GetSaldo for that pair returns 0 until new movements are inserted.
            Connection.ExecuteUpdate($"UPDATE RECPOS_MOV SET CONSOLIDADO = 1 WHERE AGENTE_ID = {agenteId} AND POS_ID = {posId}");
        }

        #endregion
    }
}
