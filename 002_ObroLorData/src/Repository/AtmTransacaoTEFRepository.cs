/*
 * Builds and runs a single INSERT into ATMTRANSACAO_TEF from an AtmTransacaoTEFModel, and hands
 * out new ids from the SEQ_ATMTRANSACAO_TEF sequence through the shared connection. Insert writes
 * whatever AtmTransacaoTef_Id the model already carries, so GetNewSequence is where a fresh value
 * for that property comes from before the insert.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmTransacaoTEFRepository : IAtmTransacaoTEFRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        public AtmTransacaoTEFRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a próxima sequência de ATMTRANSACAO_TEF_ID
        /// Tabela: ATMTRANSACAO_TEF
        /// </summary>
        /// <returns></returns>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("SEQ_ATMTRANSACAO_TEF");
        }

        /// <summary>
        /// Insere uma nova transação TEF no banco de dados
        /// Tabela: ATMTRANSACAO_TEF
        /// </summary>
        /// <param name="model"></param>
        public void Insert(AtmTransacaoTEFModel model)
        {
            var strQuery = new StringBuilder();
            strQuery.Append("INSERT INTO ATMTRANSACAO_TEF (ATMTRANSACAO_TEF_ID, ATMTRANSACAO_ID, AUTORIZACAO, DATAAUTORIZACAO, IDTRANSACAO, INSTITUICAO, MODPAGAMENTO, NSUHOST, NSUSITEF, NOMEPORTADOR, NUMEROCARTAO) VALUES (");
            // Both ids are cast from decimal to int, which drops any fraction (7.9 becomes 7) and
            // throws OverflowException for a value outside the int range.
            strQuery.AppendFormat("{0}, ", (int)model.AtmTransacaoTef_Id);
            strQuery.AppendFormat("{0}, ", (int)model.AtmTransacao_Id);
            // A null or empty authorization code is written as the SQL keyword NULL; any other
            // value goes through ToQuote.
            strQuery.AppendFormat("{0}, ", string.IsNullOrEmpty(model.Autorizacao) ? "NULL" : model.Autorizacao.ToQuote());
            // The date literal depends on the database: Oracle gets TO_DATE with a mask matching
            // the .NET format string, and any other connection gets CAST AS DATETIME on the same
            // text.
            if (Connection is OracleServerConnection)
                strQuery.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.AutorizacaoDataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                strQuery.AppendFormat("CAST('{0}' AS DATETIME), ", model.AutorizacaoDataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            strQuery.AppendFormat("{0}, ", model.TransacaoId.ToQuote());
            strQuery.AppendFormat("{0}, ", model.Instituicao.ToQuote());
            strQuery.AppendFormat("{0}, ", model.ModPagamento.ToQuote());
            strQuery.AppendFormat("{0}, ", model.NsuHost.ToQuote());
            strQuery.AppendFormat("{0}, ", model.NsuSiteF.ToQuote());
            strQuery.AppendFormat("{0}, ", model.Nomeportador.ToQuote());
            // The last value closes the VALUES list with a parenthesis instead of a comma.
            strQuery.AppendFormat("{0}) ", model.NumeroCartao.ToQuote());
            Connection.ExecuteInsert(strQuery.ToString());
        }
    }
}
