/*
 * Reads and writes ATMTRANSACAO rows through an IBaseConnection by building SQL text and passing
 * it to the connection's reader, insert and update calls, with each read filling AtmTransacaoModel
 * objects through model.Load. Every query starts from _SelectCommand and appends its own " AND
 * ..." filters. The two sum methods total VALDIN, VALDEB or VALCRED over SITUACAO = 1 rows whose
 * ATMSANGRIA_ID or ATMCOMISSAO_ID is still NULL. SetAtmSangria_Id and SetAtmComissao_Id then fill
 * those ids, so the stamped rows drop out of later sums. Insert writes the id it is given, which
 * comes from GetNewSequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using ObroLor.Utils;
using ObroLor.Data.Connections;

namespace ObroLor.Data.Repository
{
    public class AtmTransacaoRepository : Contracts.IAtmTransacaoRepository
    {
        /// <summary>
        /// Every method uses this connection and none closes or disposes it, so its lifetime
        /// belongs to whoever passed it in.
        /// </summary>
        protected readonly IBaseConnection Connection;

        /// <summary>
        /// The always-true "1 = 1" lets every method append conditions that start with " AND "
        /// without checking whether a WHERE clause already exists.
        /// </summary>
        private readonly string _SelectCommand = 
            "SELECT ATMTRANSACAO_ID, ATM_ID, ATMCAIXA_ID, DATA, VALDIN, VALDEB, VALCRED, VALPIX, TIPO, SITUACAO, ERRO, IDPARCEIRO, ATMSANGRIA_ID, ATMCOMISSAO_ID, TIPODISP, CARTAO_GRAVADO, TRANSACAO_PRODATA, VERSAO_POS " +
            "FROM ATMTRANSACAO WHERE 1 = 1 ";

        public AtmTransacaoRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Returns a fresh, unloaded model rather than null when no row matches. Convert.ToInt64
        /// writes the id as a whole number, so 1234.00M becomes 1234 in the SQL rather than
        /// 1234.00.
        /// </summary>
        public AtmTransacaoModel Find(decimal atmTransacao_Id)
        {
            AtmTransacaoModel model = new AtmTransacaoModel();
            string command = $"{_SelectCommand} AND ATMTRANSACAO_ID = {Convert.ToInt64(atmTransacao_Id)}";

            // Only the first row is read, and the using block disposes the reader even if Load
            // throws.
            using (IDataReader reader = Connection.ExecuteDataReader(command))
            {
                if (reader.Read()) model.Load(reader);
            }

            return model;
        }

        /// <summary>
        /// Collects every SITUACAO = 1 row for the ATM and caixa pair, returning an empty list when
        /// none match. The filter is on CAIXA_ID, the column Insert fills from model.CaixaId, not
        /// on ATMCAIXA_ID.
        /// </summary>
        public IEnumerable<AtmTransacaoModel> GetTransacaoCaixaPorAtmIdCaixaId(decimal atmId, decimal caixaId)
        {
            List<AtmTransacaoModel> lstAtmTransacoes = new List<AtmTransacaoModel>();
                        
            StringBuilder command = new StringBuilder();
            command.Append(_SelectCommand);           
            command.Append(" AND SITUACAO = 1");
            command.AppendFormat(" AND ATM_ID = {0}", atmId);
            command.AppendFormat(" AND CAIXA_ID = {0}", caixaId);
            IDataReader dataReader = Connection.ExecuteDataReader(command.ToString());
            // The finally block disposes the reader whether or not Load throws partway through the
            // rows.
            try
            {
                while (dataReader.Read())
                {
                    var model = new AtmTransacaoModel();
                    model.Load(dataReader);
                    lstAtmTransacoes.Add(model);
                }
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Dispose();
            }

            return lstAtmTransacoes;
        }

        /// <summary>
        /// Sums ValDin over the ATM's SITUACAO = 1 rows with VALDIN &gt; 0 that have no
        /// ATMSANGRIA_ID yet. For example, open rows of 50, 20 and 30 give 100, and no rows give
        /// 0.00M. SetAtmSangria_Id stamps exactly this set of rows.
        /// </summary>
        public decimal GetAtmCofreValue(int atm_Id)
        {
            List<AtmTransacaoModel> lstAtmTransacoes = new List<AtmTransacaoModel>();
            Connection.Open();

            IDataReader dataReader = Connection.ExecuteDataReader($"{_SelectCommand} AND ATM_ID = {atm_Id} AND SITUACAO = 1 AND VALDIN > 0 AND ATMSANGRIA_ID IS NULL");
            try
            {
                while (dataReader.Read())
                {
                    var model = new AtmTransacaoModel();
                    model.Load(dataReader);
                    lstAtmTransacoes.Add(model);
                }
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Dispose();
            }

            return lstAtmTransacoes.Count > 0 ? lstAtmTransacoes.Sum(t => t.ValDin) : 0.00M;
        }

        /// <summary>
        /// Din and Deb choose one column for both the filter and the sum: Din wins over Deb, and if
        /// both are false VALCRED is used. For example, Din = false and Deb = true filters on
        /// "VALDEB &gt; 0" and sums ValDeb. Only rows of the given IDPARCEIRO and TIPO with no
        /// ATMCOMISSAO_ID are counted.
        /// </summary>
        public decimal GetAtmTransacaoValueWithOutComissao(int atm_Id, int idParceiro, int tipoTransacao, bool Din, bool Deb)
        {
            List<AtmTransacaoModel> lstAtmTransacoes = new List<AtmTransacaoModel>();
            Connection.Open();

            // The same flag order is repeated in the return statement, so the two must change
            // together or the method would filter on one column and sum another.
            string campo = Din ? "VALDIN > 0" : Deb ? "VALDEB > 0" : "VALCRED > 0";

            IDataReader dataReader = Connection.ExecuteDataReader($"{_SelectCommand} AND ATM_ID = {atm_Id} AND IDPARCEIRO = {idParceiro} AND TIPO = {tipoTransacao} AND SITUACAO = 1 AND ATMCOMISSAO_ID IS NULL AND {campo}");
            try
            {
                while (dataReader.Read())
                {
                    var model = new AtmTransacaoModel();
                    model.Load(dataReader);
                    lstAtmTransacoes.Add(model);
                }
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Dispose();
            }

            return lstAtmTransacoes.Count > 0 ? lstAtmTransacoes.Sum(t => Din ? t.ValDin : Deb ? t.ValDeb : t.ValCred) : 0.00M;
        }

        /// <summary>
        /// Insert does not generate ids, so a new transaction takes its ATMTRANSACAO_ID from this
        /// sequence before Insert is called.
        /// </summary>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("SEQ_ATMTRANSACAO");
        }

        /// <summary>
        /// Builds one INSERT with 18 columns whose values are appended in the same order, so adding
        /// a column means changing both lists in step. ERRO, CARTAO_GRAVADO and TRANSACAO_PRODATA
        /// are not written here; Update sets them.
        /// </summary>
        public void Insert(AtmTransacaoModel model)
        {
            StringBuilder command = new StringBuilder();

            command.Append("INSERT INTO ATMTRANSACAO (ATMTRANSACAO_ID, ATM_ID, ATMCAIXA_ID, DATA, VALDIN, VALDEB, VALCRED, VALPIX, TIPO, SITUACAO, IDPARCEIRO, ATMSANGRIA_ID, ATMCOMISSAO_ID, TIPODISP, AGENTE_ID, USUARIO_ID, CAIXA_ID, VERSAO_POS) VALUES (");
            command.AppendFormat("{0}, ", model.AtmTransacao_Id);
            command.AppendFormat("{0}, ", model.Atm_Id);
            command.AppendFormat("{0}, ", model.AtmCaixa_Id);

            // The date literal depends on the connection type: OracleServerConnection gets TO_DATE
            // with a mask that matches the "yyyy-MM-dd HH:mm:ss" text, and any other connection
            // gets CAST AS DATETIME. Either way, time is kept to the second.
            if (Connection is OracleServerConnection)
                command.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.Data.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                command.AppendFormat("CAST('{0}' AS DATETIME), ", model.Data.ToString("yyyy-MM-dd HH:mm:ss"));

            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValDin));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValDeb));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValCred));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValPix));
            command.AppendFormat("{0}, ", model.Tipo);
            command.AppendFormat("{0}, ", model.Situacao);
            command.AppendFormat("{0}, ", model.IdParceiro);
            // An unset id is written as the SQL keyword NULL, which is the state the IS NULL
            // filters in the sum and Set methods look for.
            command.AppendFormat("{0}, ", model.AtmSangria_Id.HasValue ? model.AtmSangria_Id.Value.ToString() : "NULL");
            command.AppendFormat("{0}, ", model.AtmComissao_Id.HasValue ? model.AtmComissao_Id.Value.ToString() : "NULL");
            command.AppendFormat("{0}, ", model.TipoDisp);
            command.AppendFormat("{0}, ", model.AgenteId);
            command.AppendFormat("{0}, ", model.UsuarioId);
            command.AppendFormat("{0}, ", model.CaixaId);
            command.AppendFormat("{0}) ", QuoteInject.ToQuote(model.VersaoPos));

            Connection.ExecuteInsert(command.ToString());
        }

        /// <summary>
        /// Rewrites only SITUACAO, CARTAO_GRAVADO, TRANSACAO_PRODATA and, when present, ERRO; the
        /// amounts, ids and date stay as inserted.
        /// </summary>
        public void Update(AtmTransacaoModel model)
        {
            StringBuilder command = new StringBuilder();

            command.Append("UPDATE ATMTRANSACAO SET ");
            command.AppendFormat("SITUACAO = {0}, ", model.Situacao);
            command.AppendFormat("CARTAO_GRAVADO = {0}, ", model.CartaoGravado);
            command.AppendFormat("TRANSACAO_PRODATA = {0} ", QuoteInject.ToQuote(model.TransacaoProdata));
            // An empty Erro leaves any earlier ERRO value in place rather than clearing it. A
            // longer message is cut to its first 200 characters, so a 250-character error stores
            // characters 0 to 199.
            if (!string.IsNullOrEmpty(model.Erro))
            {
                command.AppendFormat(", ERRO = {0} ", model.Erro?.Length > 200 ? QuoteInject.ToQuote(model.Erro.Substring(0,200)) : QuoteInject.ToQuote(model.Erro));
            }
            // The WHERE clause is appended last so the optional ERRO assignment stays inside the
            // SET list.
            command.AppendFormat("WHERE ATMTRANSACAO_ID = {0}", Convert.ToInt64(model.AtmTransacao_Id));

            Connection.ExecuteUpdate(command.ToString());
        }

        /// <summary>
        /// Matches the same rows GetAtmCofreValue sums (ATM, SITUACAO = 1, VALDIN &gt; 0, no
        /// sangria yet), so after this runs those rows no longer add to that total.
        /// </summary>
        public void SetAtmSangria_Id(int atm_Id, decimal atmSangria_Id)
        {
            StringBuilder command = new StringBuilder();

            command.Append("UPDATE ATMTRANSACAO SET ");
            command.AppendFormat("ATMSANGRIA_ID = {0} ", Convert.ToInt64(atmSangria_Id));
            command.AppendFormat("WHERE ATM_ID = {0} AND VALDIN > 0 AND SITUACAO = 1 AND ATMSANGRIA_ID IS NULL", atm_Id);

            Connection.ExecuteUpdate(command.ToString());
        }

        /// <summary>
        /// Covers more rows than GetAtmTransacaoValueWithOutComissao sums: there is no IDPARCEIRO,
        /// TIPO or value filter, so one call stamps every open SITUACAO = 1 row of the ATM.
        /// </summary>
        public void SetAtmComissao_Id(int atm_Id, decimal atmComissao_Id)
        {
            StringBuilder command = new StringBuilder();

            command.Append("UPDATE ATMTRANSACAO SET ");
            command.AppendFormat("ATMCOMISSAO_ID = {0} ", Convert.ToInt64(atmComissao_Id));
            command.AppendFormat("WHERE ATM_ID = {0} AND SITUACAO = 1 AND ATMCOMISSAO_ID IS NULL", atm_Id);

            Connection.ExecuteUpdate(command.ToString());
        }

        /// <summary>
        /// SQL evaluates every SET expression against the row's values before the update, so
        /// VALCRED receives the old VALDEB before VALDEB becomes 0. For example, VALDEB 80 and
        /// VALCRED 0 become VALCRED 80 and VALDEB 0. Any earlier VALCRED is overwritten, not added
        /// to.
        /// </summary>
        public void UpdateToCredito(decimal atmTransacao_Id)
        {
            StringBuilder command = new StringBuilder();

            command.Append("UPDATE ATMTRANSACAO SET VALCRED = VALDEB, VALDEB = 0 ");
            command.AppendFormat("WHERE ATMTRANSACAO_ID = {0}", Convert.ToInt64(atmTransacao_Id));

            Connection.ExecuteUpdate(command.ToString());
        }

        /// <summary>
        /// Returns the SITUACAO = 1 row with the highest ATMTRANSACAO_ID among ATMs whose SERIAL
        /// matches, or an unloaded model if there is none. Single quotes in the serial are doubled,
        /// so O'X is sent as 'O''X'.
        /// </summary>
        public AtmTransacaoModel GetLastTransactionConfirm(string serialNumber)
        {
            AtmTransacaoModel model = new AtmTransacaoModel();
            // ORDER BY sits in the inner query and ROWNUM = 1 is applied outside it, so the row
            // kept is the top of the sorted list. In Oracle, ROWNUM in the same query as the ORDER
            // BY is assigned before sorting.
            string command = "SELECT * FROM (" + _SelectCommand + " AND SITUACAO = 1 AND ATM_ID IN (SELECT ATM_ID FROM ATM WHERE SERIAL = '" + serialNumber?.Replace("'", "''") + "') ORDER BY ATMTRANSACAO_ID DESC) TB WHERE ROWNUM = 1";

            using (IDataReader reader = Connection.ExecuteDataReader(command))
            {
                if (reader.Read())
                {
                    model.Load(reader);
                }
            }

            return model;
        }
    }
}
