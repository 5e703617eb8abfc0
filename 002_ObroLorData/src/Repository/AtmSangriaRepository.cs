/*
 * Reads and inserts ATMSANGRIA rows on the shared connection. New ids come from the SEQ_ATMSANGRIA
 * sequence. Insert writes a model as one SQL INSERT, and Find maps a row back into an
 * AtmSangriaModel.
 */
using ObroLor.Data.Models;
using ObroLor.Utils;

using System;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmSangriaRepository : ObroLor.Data.Contracts.IAtmSangriaRepository
    {
        protected readonly Utils.Contracts.IBaseConnection Connection;

        private readonly string _SelectCommand = @"SELECT ATMSANGRIA_ID, ATM_ID, DATA, ATMCARTAO_ID, IDTITULO, VALOR FROM ATMSANGRIA WHERE 1 = 1 ";

        public AtmSangriaRepository(Utils.Contracts.IBaseConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Unlike the Find methods of AtmCartaoRepository and AtmImpressaoRepository, this never
        /// returns null. With no matching row, the freshly constructed model comes back unfilled,
        /// so callers must detect absence from its contents.
        /// </summary>
        public AtmSangriaModel Find(decimal atmSangria_Id)
        {
            AtmSangriaModel ret = new AtmSangriaModel();

            Connection.Open();
            using (IDataReader dr = this.Connection.ExecuteDataReader($"{this._SelectCommand} AND ATMSANGRIA_ID = {Convert.ToInt64(atmSangria_Id)}"))
            {
                if (dr.Read())
                {
                    ret.Load(dr);
                }
            }

            return ret;
        }

        public decimal GetNewSequence()
        {
            return this.Connection.NextSequence("SEQ_ATMSANGRIA");
        }

        public void Insert(AtmSangriaModel model)
        {
            StringBuilder sInserCommand = new StringBuilder();

            // The appended values must follow this column order, in which VALOR comes before
            // IDTITULO, unlike the SELECT list.
            sInserCommand.Append("INSERT INTO ATMSANGRIA (ATMSANGRIA_ID, ATM_ID, DATA, ATMCARTAO_ID, VALOR, IDTITULO, VALORTITULO) VALUES (");
            sInserCommand.AppendFormat("{0}, ", model.AtmSangria_Id);
            sInserCommand.AppendFormat("{0}, ", model.Atm_Id);
            if (this.Connection is Data.Connections.OracleServerConnection)
                sInserCommand.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.Data.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                sInserCommand.AppendFormat("CAST('{0}' AS DATETIME), ", model.Data.ToString("yyyy-MM-dd HH:mm:ss"));
            // Convert.ToInt64 turns the card id into a whole number, rounding to the nearest
            // value, before it is written.
            sInserCommand.AppendFormat("{0}, ", Convert.ToInt64(model.AtmCartao_Id));
            sInserCommand.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Valor));
            // A missing IdTitulo becomes the SQL literal NULL, so the VALUES list keeps one entry
            // per column.
            sInserCommand.AppendFormat("{0}, ", model.IdTitulo.HasValue ? model.IdTitulo.Value.ToString() : "NULL");
            // Both money values pass through QuoteInject.ToQuote before they are placed in the
            // statement.
            sInserCommand.AppendFormat("{0}) ", QuoteInject.ToQuote(model.ValorTitulo));

            this.Connection.ExecuteInsert(sInserCommand.ToString());
        }
    }
}
