/*
 * Maintains RECPOS_AGENTETIPO rows (AGENTETIPO_ID, NOME, SITUACAO) through a single-row lookup, a
 * full listing, an insert, an update and a delete. The reads extend the shared _SelectCommand and
 * fill models through Load. The writes build literal SQL keyed by AgenteTipoId and pass it to the
 * connection's Execute methods. No method here calls Connection.Open, unlike
 * AtmTransacaoCTRepository, so any opening is left to the connection or the caller. Both Inserir
 * and Alterar store NOME uppercased.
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
    public class PosAgenteTipoRepository : IPosAgenteTipoRepository
    {
        protected readonly IBaseConnection Connection;
        private readonly string _SelectCommand = "SELECT AGENTETIPO_ID, NOME, SITUACAO FROM RECPOS_AGENTETIPO WHERE 1 = 1";

        public PosAgenteTipoRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Find

        /// <summary>
        /// SELECT
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PosAgenteTipoModel Find(int id)
        {
            // Returns an unloaded model when the id does not exist. Only the first row read is
            // loaded.
            PosAgenteTipoModel model = new PosAgenteTipoModel();

            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + " AND AGENTETIPO_ID = " + id))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion

        #region Get

        /// <summary>
        /// SELECT
        /// </summary>
        /// <returns></returns>
        public ICollection<PosAgenteTipoModel> Get()
        {
            // Lists the whole table in whatever order the database returns it, because
            // _SelectCommand has no ORDER BY. The list is empty when the table is empty.
            List<PosAgenteTipoModel> models = new List<PosAgenteTipoModel>();

            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand))
            {
                PosAgenteTipoModel model;
                while (dr.Read())
                {
                    model = new PosAgenteTipoModel();
                    model.Load(dr);
                    models.Add(model);
                }
            }

            return models;
        }

        #endregion

        #region Inserir

        /// <summary>
        /// INSERT
        /// </summary>
        /// <param name="model"></param>
        public void Inserir(PosAgenteTipoModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO RECPOS_AGENTETIPO (AGENTETIPO_ID, NOME, SITUACAO) VALUES (");
            strSql.AppendFormat("{0}, ", model.AgenteTipoId);
            // Nome is uppercased with the current culture before going through ToQuote. A null
            // Nome therefore throws NullReferenceException here, and no row is written.
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Nome.ToUpper()));
            strSql.AppendFormat("{0}) ", model.Situacao);

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion

        #region Alterar

        /// <summary>
        /// UPDATE
        /// </summary>
        /// <param name="model"></param>
        public void Alterar(PosAgenteTipoModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("UPDATE RECPOS_AGENTETIPO SET ");
            // Nome is uppercased the same way as in Inserir, so stored names share one case
            // whichever method wrote them.
            strSql.AppendFormat("NOME = {0}, ", QuoteInject.ToQuote(model.Nome.ToUpper()));
            strSql.AppendFormat("SITUACAO = {0} ", model.Situacao);
            // Every column except the key is overwritten. An AgenteTipoId that matches no row
            // updates nothing.
            strSql.AppendFormat("WHERE AGENTETIPO_ID = {0}", model.AgenteTipoId);

            Connection.ExecuteUpdate(strSql.ToString());
        }

        #endregion

        #region Deletar

        /// <summary>
        /// DELETE
        /// </summary>
        /// <param name="model"></param>
        public void Deletar(PosAgenteTipoModel model)
        {
            StringBuilder strSql = new StringBuilder();

            // Only AgenteTipoId is read from the model. Its other fields have no effect on which
            // row is deleted.
            strSql.AppendFormat("DELETE RECPOS_AGENTETIPO WHERE AGENTETIPO_ID = {0} ", model.AgenteTipoId);

            Connection.ExecuteDelete(strSql.ToString());
        }

        #endregion
    }
}
