/*
 * Writes ATM_LOG rows. A caller takes a new id from the ATM_LOG_ID sequence and puts it on an
 * AtmLogModel. Insert then builds one INSERT statement from that model and runs it on the shared
 * connection.
 */
using ObroLor.Utils;

using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmLogRepository : ObroLor.Data.Contracts.IAtmLogRepository
    {
        protected readonly Utils.Contracts.IBaseConnection Connection;

        public AtmLogRepository(Utils.Contracts.IBaseConnection connection)
        {
            this.Connection = connection;
        }

        public decimal GetNewSequence()
        {
            return this.Connection.NextSequence("ATM_LOG_ID");
        }

        public void Insert(Models.AtmLogModel model)
        {
            StringBuilder sInserCommand = new StringBuilder();

            sInserCommand.Append("INSERT INTO ATM_LOG (ATM_LOG_ID, ATM_ID, DATAHORA, IMP_PAPEL_STA, IMP_TAMPA_STA, PINPAD_STA, NOTEIRO_STA, PINPAD_HAB, NOTEIRO_HAB) VALUES (");
            // The id is cast to int, so it is written as a whole number with no fractional part.
            sInserCommand.AppendFormat("{0}, ", (int)model.Atm_Log_Id);
            sInserCommand.AppendFormat("{0}, ", model.Atm_Id);
            // Oracle gets TO_DATE with a matching mask and other connections get a CAST to
            // DATETIME; both are fed the same yyyy-MM-dd HH:mm:ss text.
            if (this.Connection is Data.Connections.OracleServerConnection)
                sInserCommand.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.DataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                sInserCommand.AppendFormat("CAST('{0}' AS DATETIME), ", model.DataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            // The status and enabled fields go into the statement as their ToString text, with no
            // quoting.
            sInserCommand.AppendFormat("{0}, ", model.Imp_Papel_Sta);
            sInserCommand.AppendFormat("{0}, ", model.Imp_Tampa_Sta);
            sInserCommand.AppendFormat("{0}, ", model.Pinpad_Sta);
            sInserCommand.AppendFormat("{0}, ", model.Noteiro_Sta);
            sInserCommand.AppendFormat("{0}, ", model.Pinpad_Hab);
            sInserCommand.AppendFormat("{0}) ", model.Noteiro_Hab);

            this.Connection.ExecuteInsert(sInserCommand.ToString());
        }
    }
}
