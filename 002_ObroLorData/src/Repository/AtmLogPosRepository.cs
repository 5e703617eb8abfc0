/*
 * Writes rows to ATM_LOG_POS. The caller takes an id from the ATM_LOG_POS_ID sequence via
 * GetNewSequence, sets it on the model, then calls Insert. Insert builds an INSERT whose date
 * syntax depends on the concrete connection type.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmLogPosRepository : IAtmLogPosRepository
    {
        protected readonly IBaseConnection Connection;

        public AtmLogPosRepository(IBaseConnection connection)
        {
            this.Connection = connection;
        }

        public decimal GetNewSequence()
        {
            return this.Connection.NextSequence("ATM_LOG_POS_ID");
        }

        public void Insert(AtmLogPosModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO ATM_LOG_POS (ATM_LOG_POS_ID, ATM_ID, DATAHORA, TIPO, MENSAGEM, METODO, IDENTIFICADOR, IDENTIFICACAO, DETALHES) VALUES (");
            strSql.AppendFormat("{0}, ", (int)model.Atm_Log_Pos_Id);
            strSql.AppendFormat("{0}, ", model.Atm_Id);
            // The timestamp is sent as text with no fractional seconds. Oracle connections convert
            // it with TO_DATE and a matching mask; any other connection uses CAST AS DATETIME.
            if (this.Connection is OracleServerConnection)
                strSql.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.DataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                strSql.AppendFormat("CAST('{0}' AS DATETIME), ", model.DataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            // Tipo is stored as its integer value, and each of the five text columns goes through
            // QuoteInject.ToQuote.
            strSql.AppendFormat("{0}, ", (int)model.Tipo);
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Mensagem));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Metodo));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Identificador));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Identificacao));
            strSql.AppendFormat("{0}) ", QuoteInject.ToQuote(model.Detalhes));

            this.Connection.ExecuteInsert(strSql.ToString());
        }
    }
}
