/*
 * Stores per-transaction rows for a session in RECPOS_CAIXA_TRANT: four amount columns (VALDIN,
 * VALDEB, VALCRED, VALPIX) plus PERCCOMISSAO and VALCOMISSAO. Find and GetByCaixaId extend the
 * shared _SelectCommand and fill models through Load. Inserir writes one row using a key the
 * caller must supply, such as a value from GetNewSequence.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Enums;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class PosCaixaTranCTRepository : IPosCaixaTranCTRepository
    {
        protected readonly IBaseConnection Connection;
        private readonly string _SelectCommand = "SELECT CAIXA_TRANT_ID, CAIXA_ID, TRANSACAO_ID, VALDIN, VALDEB, VALCRED, VALPIX, "
                                              + "PERCCOMISSAO, VALCOMISSAO FROM RECPOS_CAIXA_TRANT WHERE 1 = 1";

        public PosCaixaTranCTRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Find

        /// <summary>
        /// Returns an unloaded model when CAIXA_TRANT_ID does not exist. The int id is appended as
        /// plain digits.
        /// </summary>
        public PosCaixaTranCTModel Find(int id)
        {
            PosCaixaTranCTModel model = new PosCaixaTranCTModel();

            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + " AND CAIXA_TRANT_ID = " + id))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion

        #region GetByCaixaId

        /// <summary>
        /// Collects every row belonging to one session, and is empty when the session has none. The
        /// decimal id is appended through its default ToString, which uses the current culture.
        /// </summary>
        public ICollection<PosCaixaTranCTModel> GetByCaixaId(decimal caixaId)
        {
            List<PosCaixaTranCTModel> models = new List<PosCaixaTranCTModel>();

            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + " AND CAIXA_ID = " + caixaId))
            {
                PosCaixaTranCTModel model;
                while (dr.Read())
                {
                    model = new PosCaixaTranCTModel();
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
        public void Inserir(PosCaixaTranCTModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO RECPOS_CAIXA_TRANT ");
            strSql.Append("(CAIXA_TRANT_ID, CAIXA_ID, TRANSACAO_ID, VALDIN, VALDEB, VALCRED, VALPIX, PERCCOMISSAO, VALCOMISSAO)");
            strSql.Append(" VALUES (");
            strSql.AppendFormat("{0}, ", model.CaixaTrantId);
            strSql.AppendFormat("{0}, ", model.CaixaId);
            strSql.AppendFormat("{0}, ", model.TransacaoId);
            // Each amount and both commission fields go through QuoteInject.ToQuote. The three ids
            // are written exactly as AppendFormat formats them.
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValDin));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValDeb));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValCred));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValPix));
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.PercComissao));
            strSql.AppendFormat("{0}) ", QuoteInject.ToQuote(model.ValComissao));

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion

        #region GetNewSequence

        /// <summary>
        /// Returns the next value of the database sequence RECPOS_CAIXA_TRANT_ID through
        /// Connection.NextSequence.
        /// </summary>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECPOS_CAIXA_TRANT_ID");
        }

        #endregion
    }
}
