/*
 * Stores Pix data tied to an ATM transaction in ATMTRANSACAO_PIX. The caller takes an id from
 * SEQ_ATMTRANSACAO_PIX, inserts the row, and later changes only SITUACAO through Update. Rows are
 * looked up by transaction id or by INTEGRACAO_ID. Both lookups return an empty model rather than
 * null when nothing matches.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmTransacaoPixRepository : IAtmTransacaoPixRepository
    {
        protected readonly IBaseConnection Connection;

        public AtmTransacaoPixRepository(IBaseConnection connection)
        {
            this.Connection = connection;
        }

        public decimal GetNewSequence()
        {
            return this.Connection.NextSequence("SEQ_ATMTRANSACAO_PIX");
        }

        /// <summary>
        /// The id is cast to int, dropping any fraction, and only the first matching row is loaded.
        /// </summary>
        public AtmTransacaoPixModel GetByAtmTransacaoId(decimal atmTransacao_Id)
        {
            AtmTransacaoPixModel model = new AtmTransacaoPixModel();

            this.Connection.Open();

            string strSql = string.Format("SELECT ATMTRANSACAO_PIX_ID, ATMTRANSACAO_ID, NUMERO_SERIAL, INTEGRACAO_ID, TX_ID, VALOR, SITUACAO " +
                                                  "FROM ATMTRANSACAO_PIX WHERE ATMTRANSACAO_ID = {0}", (int)atmTransacao_Id);


            using (IDataReader rd = this.Connection.ExecuteDataReader(strSql))
            {
                if (rd.Read())
                    model.Load(rd);
            }

            return model;
        }

        /// <summary>
        /// The integration id passes through QuoteInject.ToQuote before it goes into the WHERE
        /// clause. To see whether a row was found, callers have to check the loaded fields, because
        /// the result is never null.
        /// </summary>
        public AtmTransacaoPixModel GetByIntegrationId(string integrationId)
        {
            AtmTransacaoPixModel model = new AtmTransacaoPixModel();

            this.Connection.Open();

            string strSql = string.Format("SELECT ATMTRANSACAO_PIX_ID, ATMTRANSACAO_ID, NUMERO_SERIAL, INTEGRACAO_ID, TX_ID, VALOR, SITUACAO " +
                                                  "FROM ATMTRANSACAO_PIX WHERE INTEGRACAO_ID = {0}", QuoteInject.ToQuote(integrationId));


            using (IDataReader rd = this.Connection.ExecuteDataReader(strSql))
            {
                if (rd.Read())
                    model.Load(rd);
            }

            return model;
        }

        public void Insert(AtmTransacaoPixModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO ATMTRANSACAO_PIX (ATMTRANSACAO_PIX_ID, ATMTRANSACAO_ID, NUMERO_SERIAL, INTEGRACAO_ID, TX_ID, VALOR, SITUACAO) VALUES (");
            strSql.AppendFormat("{0}, ", (int)model.AtmTransacaoPix_Id);
            strSql.AppendFormat("{0}, ", (int)model.AtmTransacao_Id);
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.NumeroSerial));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Integracao_Id));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Tx_Id));
            // Valor goes through QuoteInject.ToQuote like the text columns, not through the
            // invariant-culture number formatting used in the other repositories.
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Valor));
            // Situacao is stored as its integer value, the same form that Update writes.
            strSql.AppendFormat("{0}) ", (int)model.Situacao);

            this.Connection.ExecuteInsert(strSql.ToString());
        }

        /// <summary>
        /// Changes SITUACAO alone, keyed by ATMTRANSACAO_PIX_ID; every other column keeps its
        /// inserted value.
        /// </summary>
        public void Update(AtmTransacaoPixModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("UPDATE ATMTRANSACAO_PIX SET ");
            strSql.AppendFormat("SITUACAO = {0} ", (int)model.Situacao);
            strSql.AppendFormat("WHERE ATMTRANSACAO_PIX_ID = {0} ", (int)model.AtmTransacaoPix_Id);

            this.Connection.ExecuteUpdate(strSql.ToString());
        }
    }
}
