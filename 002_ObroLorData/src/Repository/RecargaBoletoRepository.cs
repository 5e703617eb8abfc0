/*
 * Stores rows of RECAPP_RECARGA_BOLETO, each tied to a RECARGA_ID and holding EMISSAO and
 * VENCIMENTO dates, LINHA_DIGITAVEL, CODIGO_BARRA_NUMERICO and CAMINHO_BOLETO. Find and
 * GetByRecargaId call Connection.Open and fill models from the shared _SelectCommand. Insert is
 * the only method that adapts its SQL to the connection type. Insert writes the RecargaBoletoId it
 * receives, so the key must be set beforehand, for instance from GetNewSequence.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class RecargaBoletoRepository : IRecargaBoletoRepository
    {
        protected readonly IBaseConnection Connection;
        private readonly string _SelectCommand = "SELECT RECARGA_BOLETO_ID, RECARGA_ID, EMISSAO, VENCIMENTO, LINHA_DIGITAVEL, CODIGO_BARRA_NUMERICO, CAMINHO_BOLETO FROM RECAPP_RECARGA_BOLETO WHERE 1 = 1";

        public RecargaBoletoRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Find

        /// <summary>
        /// Opens the connection before querying. Returns an unloaded model when the id is absent.
        /// </summary>
        public RecargaBoletoModel Find(decimal id)
        {
            RecargaBoletoModel model = new RecargaBoletoModel();
            Connection.Open();
            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + " AND RECARGA_BOLETO_ID = " + id))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion

        #region GetByRecargaId

        /// <summary>
        /// Returns every row for the recharge, or an empty collection when it has none.
        /// </summary>
        public ICollection<RecargaBoletoModel> GetByRecargaId(decimal recargaId)
        {
            List<RecargaBoletoModel> models = new List<RecargaBoletoModel>();

            Connection.Open();
            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + " AND RECARGA_ID = " + recargaId))
            {
                RecargaBoletoModel model;
                while (dr.Read())
                {
                    model = new RecargaBoletoModel();
                    model.Load(dr);
                    models.Add(model);
                }
            }

            return models;
        }

        #endregion

        #region GetNewSequence

        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_RECARGA_BOLETO_ID");
        }

        #endregion

        #region Insert

        public void Insert(RecargaBoletoModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO RECAPP_RECARGA_BOLETO (RECARGA_BOLETO_ID, RECARGA_ID, EMISSAO, VENCIMENTO, LINHA_DIGITAVEL, CODIGO_BARRA_NUMERICO, CAMINHO_BOLETO) VALUES (");
            strSql.AppendFormat("{0}, ", model.RecargaBoletoId);
            strSql.AppendFormat("{0}, ", model.RecargaId);

            // An OracleServerConnection gets TO_DATE with an explicit mask; any other connection
            // gets CAST to DATE. Either way only the date part is written, so the time of day in
            // Emissao is dropped.
            if (Connection is OracleServerConnection)
                strSql.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD'), ", model.Emissao.ToString("yyyy-MM-dd"));
            else
                strSql.AppendFormat("CAST('{0}' AS DATE), ", model.Emissao.ToString("yyyy-MM-dd"));

            // Vencimento follows the same branch as Emissao, so both dates always use the same
            // syntax.
            if (Connection is OracleServerConnection)
                strSql.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD'), ", model.Vencimento.ToString("yyyy-MM-dd"));
            else
                strSql.AppendFormat("CAST('{0}' AS DATE), ", model.Vencimento.ToString("yyyy-MM-dd"));

            // LinhaDigitavel goes through ToString before ToQuote, while the other two text
            // columns are passed as they are.
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.LinhaDigitavel.ToString()));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CodigoBarraNumerico));
            strSql.AppendFormat("{0}) ", QuoteInject.ToQuote(model.CaminhoBoleto));

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion

    }
}
