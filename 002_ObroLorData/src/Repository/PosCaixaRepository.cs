/*
 * Manages RECPOS_CAIXA sessions per agent, user and POS. Abrir inserts a session with its opening
 * time. GetCaixaAbertoByAgenteUsuario finds a session whose DATAFCH is still NULL. Fechar sets
 * DATAFCH and FCHAUT on a session. ParcialCaixa totals the linked ATMTRANSACAO amounts for one
 * session. Abrir writes the CaixaId it receives, so keys must come from elsewhere, such as
 * GetNewSequence. The lookups return an unloaded model rather than null when nothing matches.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Dtos;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class PosCaixaRepository : IPosCaixaRepository
    {
        protected readonly IBaseConnection Connection;
        /// <summary>
        /// The 1 = 1 condition lets each method append its AND clauses directly.
        /// </summary>
        private readonly string _SelectCommand = "SELECT CAIXA_ID, AGENTE_ID, USUARIO_ID, POS_ID, DATAABERTURA, DATAFCH, FCHAUT FROM RECPOS_CAIXA WHERE 1 = 1";

        public PosCaixaRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Find

        /// <summary>
        /// SELECT
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PosCaixaModel Find(decimal id)
        {
            PosCaixaModel model = new PosCaixaModel();

            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + " AND CAIXA_ID = " + QuoteInject.ToQuote(id)))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion

        #region GetCaixaAbertoByAgenteUsuario

        /// <summary>
        /// A session counts as open only while DATAFCH IS NULL. If several sessions match, only the
        /// first row returned is loaded.
        /// </summary>
        public PosCaixaModel GetCaixaAbertoByAgenteUsuario(decimal agenteId, decimal usuarioId, decimal posId)
        {
            PosCaixaModel model = new PosCaixaModel();

            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + string.Format(" AND DATAFCH IS NULL AND AGENTE_ID = {0} AND USUARIO_ID = {1} AND POS_ID = {2}",
                                                                                                 agenteId, usuarioId, QuoteInject.ToQuote(posId))))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion

        #region Abrir

        public void Abrir(PosCaixaModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO RECPOS_CAIXA (CAIXA_ID, AGENTE_ID, USUARIO_ID, POS_ID, DATAABERTURA, FCHAUT) VALUES (");
            strSql.AppendFormat("{0}, ", model.CaixaId);
            strSql.AppendFormat("{0}, ", model.AgenteId);
            strSql.AppendFormat("{0}, ", model.UsuarioId);
            strSql.AppendFormat("{0}, ", model.PosId);
            // The opening time is rendered as text and parsed back by TO_DATE with a matching
            // mask, so the time is kept to the second. FCHAUT starts at 0 and DATAFCH is not
            // written, so the new session shows as open only if that column starts out NULL.
            strSql.AppendFormat("{0}, ", "TO_DATE('" + model.DataAbertura.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            strSql.AppendFormat("{0}) ", 0);

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion

        #region Fechar

        public void Fechar(PosCaixaModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("UPDATE RECPOS_CAIXA SET ");
            // DataFch.Value throws InvalidOperationException when DataFch has no value, so the
            // model must carry a closing time before this method is called.
            strSql.AppendFormat("DATAFCH = {0}, ", "TO_DATE('" + model.DataFch.Value.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            strSql.AppendFormat("FCHAUT = {0} ", model.FchAut);
            strSql.AppendFormat("WHERE CAIXA_ID = {0}", model.CaixaId);

            Connection.ExecuteUpdate(strSql.ToString());
        }

        #endregion

        #region GetNewSequence

        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECPOS_CAIXA_ID");
        }

        #endregion

        #region ParcialCaixa

        public ParcialCaixaDto ParcialCaixa(decimal caixaId)
        {
            ParcialCaixaDto model = new ParcialCaixaDto();
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" SELECT CX.POS_ID, CX.CAIXA_ID, CX.DATAABERTURA, U.NOME as USUARIO, ");
            strSql.Append("        SUM(T.VALDIN) as VALDIN, ");
            strSql.Append("        SUM(T.VALDEB) as VALDEB, ");
            strSql.Append("        SUM(T.VALCRED) as VALCRED, ");
            strSql.Append("        SUM(T.VALPIX) as VALPIX ");
            strSql.Append(" FROM RECPOS_CAIXA CX ");
            // Because of the INNER JOIN, a session whose USUARIO_ID has no RECPOS_USUARIO row
            // returns no row, and the dto stays unloaded.
            strSql.Append(" INNER JOIN RECPOS_USUARIO U ON U.USUARIO_ID = CX.USUARIO_ID ");
            // The LEFT JOIN keeps a session with no transactions in the result, with its four sums
            // then NULL. Only transactions with SITUACAO = 1 are counted. Example: two such
            // transactions with VALDIN 10 and 20 give VALDIN 30.
            strSql.Append(" LEFT JOIN ATMTRANSACAO T ON CX.CAIXA_ID = T.CAIXA_ID AND T.SITUACAO = 1 ");
            strSql.AppendFormat(" WHERE CX.CAIXA_ID = {0} ", QuoteInject.ToQuote(caixaId));
            strSql.Append(" GROUP BY CX.POS_ID, CX.CAIXA_ID, CX.DATAABERTURA, U.NOME ");

            using (IDataReader dr = Connection.ExecuteDataReader(strSql.ToString()))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion
    }
}
