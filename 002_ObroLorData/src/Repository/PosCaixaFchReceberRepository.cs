/*
 * Tracks receivable amounts in RECPOS_CAIXA_FCHT_REC per agent and POS. Inserir adds a row,
 * optionally without a payment form. GetValorReceberEmAberto sums the rows that still have no
 * CAIXA_FCHT_TIT_ID. UpdateReceberEmAberto stamps exactly those rows with a title id, an
 * identifier and the Boleto payment form, which removes them from that sum. Inserir writes the key
 * it is given and generates none, so the caller must set CaixaFchtReceberId, for instance from
 * GetNewSequence.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Enums;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class PosCaixaFchReceberRepository : IPosCaixaFchReceberRepository
    {
        protected readonly IBaseConnection Connection;

        public PosCaixaFchReceberRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Insert

        /// <summary>
        /// INSERT
        /// </summary>
        /// <param name="model"></param>
        public void Inserir(PosCaixaFchReceberModel model)
        {
            // Defaults to the SQL literal NULL, so a missing FormaRecebimento leaves
            // FORMA_PAGAMENTO empty. Otherwise the enum's integer value is written without quotes.
            string formaPagamento = "NULL";

            if (model.FormaRecebimento != null)
            {
                formaPagamento = ((int)model.FormaRecebimento).ToString();
            }

            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO RECPOS_CAIXA_FCHT_REC (CAIXA_FCHT_REC_ID, CAIXA_FCHT_ID, AGENTE_ID, POS_ID, VALOR, FORMA_PAGAMENTO, CAIXA_FCHT_TIT_ID, IDENTIFICADOR) VALUES (");

            strSql.AppendFormat("{0}, ", model.CaixaFchtReceberId);
            strSql.AppendFormat("{0}, ", model.CaixaFchtId);
            strSql.AppendFormat("{0}, ", model.AgenteId);
            strSql.AppendFormat("{0}, ", model.PosId);
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Valor));
            strSql.AppendFormat("{0}, ", formaPagamento);
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CaixaFchtTitId));
            strSql.AppendFormat("{0}) ", QuoteInject.ToQuote(model.Identificador));

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion

        #region GetValorReceberEmAberto

        public decimal GetValorReceberEmAberto(decimal agenteId, decimal posId)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" SELECT SUM(VALOR) AS SALDO FROM RECPOS_CAIXA_FCHT_REC");
            strSql.Append(" WHERE CAIXA_FCHT_TIT_ID IS NULL ");
            strSql.AppendFormat(" AND AGENTE_ID = {0} ", agenteId);
            strSql.AppendFormat(" AND POS_ID = {0} ", posId);

            using (IDataReader dr = Connection.ExecuteDataReader(strSql.ToString()))
            {
                // SUM over zero matching rows returns one row holding NULL. This check turns that
                // case into a zero result instead of a parse failure.
                if (dr.Read() && !(dr["SALDO"] is DBNull))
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
            return Connection.NextSequence("RECPOS_CAIXA_FCHT_REC_ID");
        }

        #endregion

        #region UpdateReceberEmAberto

        public void UpdateReceberEmAberto(decimal agenteId, decimal posId, decimal caixaFchtTitId, decimal identificador)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("UPDATE RECPOS_CAIXA_FCHT_REC SET ");
            strSql.AppendFormat("FORMA_PAGAMENTO = {0}, ", (int)FormaPagamento.Boleto);
            strSql.AppendFormat("CAIXA_FCHT_TIT_ID = {0}, ", caixaFchtTitId);
            strSql.AppendFormat("IDENTIFICADOR = {0} ", identificador);
            // Uses the same filter as GetValorReceberEmAberto, so after this runs that sum is zero
            // for the agent and POS pair until new open rows are inserted. Example: open rows of
            // 40 and 60 sum to 100 beforehand, and both receive the given title id.
            strSql.Append(" WHERE CAIXA_FCHT_TIT_ID IS NULL ");
            strSql.AppendFormat(" AND AGENTE_ID = {0} ", agenteId);
            strSql.AppendFormat(" AND POS_ID = {0} ", posId);


            Connection.ExecuteUpdate(strSql.ToString());
        }

        #endregion
    }
}
