/*
 * Reads and writes rows of the RECAPP_RECARGA_PIX table through an injected IBaseConnection,
 * building each SQL statement as text. Queries extend one base SELECT with AND conditions and load
 * each row into a new RecargaPixModel. Dates are written as formatted strings inside TO_DATE for
 * an OracleServerConnection and inside CAST AS DATETIME otherwise.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class RecargaPixRepository : IRecargaPixRepository
    {
        protected readonly IBaseConnection Connection;

        #region SQLs

        /// <summary>
        /// WHERE 1 = 1 lets every query append its filters as AND clauses.
        /// </summary>
        private readonly string _SelectCommand = "SELECT RECARGA_PIX_ID, RECARGA_ID, NUMERO_SERIAL, INTEGRACAO_ID, TX_ID, COPIA_COLA, VALOR, SITUACAO, EXPIRA_EM FROM RECAPP_RECARGA_PIX WHERE 1 = 1";

        #endregion

        /// <summary>
        /// Construtor implementanto a injecao do Repositorio
        /// </summary>
        public RecargaPixRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Retorna os dados da PIX com identificador = x
        /// </summary>
        public RecargaPixModel GetByIntegracaoId(string integracaoId)
        {
            // When no row matches, this empty model is returned rather than null.
            var model = new RecargaPixModel();

            Connection.Open();
            // Only the first matching row is loaded, and the id passes through QuoteInject.ToQuote
            // before entering the text.
            using (var reader = Connection.ExecuteDataReader($"{ _SelectCommand } AND INTEGRACAO_ID = { QuoteInject.ToQuote(integracaoId) }"))
                if (reader.Read())
                    model.Load(reader);

            return model;
        }

        /// <summary>
        /// Retorna as PIX de uma recarga
        /// </summary>
        public ICollection<RecargaPixModel> GetByRecargaId(decimal recargaId)
        {
            var models = new List<RecargaPixModel>();

            Connection.Open();
            RecargaPixModel model;
            // Convert.ToInt64 removes the decimal part by rounding to the nearest integer, ties to
            // even, so 42.5 becomes RECARGA_ID = 42.
            using (var reader = Connection.ExecuteDataReader($"{ _SelectCommand } AND RECARGA_ID = { Convert.ToInt64(recargaId) }"))
                while (reader.Read())
                {
                    // A new model per row keeps the list entries distinct.
                    model = new RecargaPixModel();
                    model.Load(reader);

                    models.Add(model);
                }

            return models;
        }

        /// <summary>
        /// Retorna o próximo codigo de sequencia
        /// </summary>
        public decimal GetNewSequence()
        {
            // Draws the next value of the RECAPP_RECARGA_PIX_ID sequence.
            return Connection.NextSequence("RECAPP_RECARGA_PIX_ID");
        }

        /// <summary>
        /// Retorna as PIX pendentes (aguardando pagamento) expiradas
        /// </summary>
        public ICollection<RecargaPixModel> GetRecargaPixExpiradas(DateTime dataHora)
        {
            var models = new List<RecargaPixModel>();
            RecargaPixModel model;

            // Only charges awaiting payment qualify, and the enum cast writes SITUACAO = 2.
            var sql = $"{ _SelectCommand } AND SITUACAO = { (int)RecargaPixSituacao.AguardandoPagamento }";
            // The cutoff is formatted to whole seconds and compared strictly, so a charge expiring
            // exactly at dataHora is excluded.
            if (Connection is Connections.OracleServerConnection)
                sql += $" AND EXPIRA_EM < TO_DATE('{ dataHora.ToString("yyyy-MM-dd HH:mm:ss") }', 'YYYY-MM-DD HH24:MI:SS')";
            else
                sql += $" AND EXPIRA_EM < CAST('{ dataHora.ToString("yyyy-MM-dd HH:mm:ss") }' AS DATETIME)";

            Connection.Open();
            using (var reader = Connection.ExecuteDataReader(sql))
                while (reader.Read())
                {
                    model = new RecargaPixModel();
                    model.Load(reader);

                    models.Add(model);
                }

            return models;
        }

        /// <summary>
        /// Insere uma PIX
        /// </summary>
        public void Insert(RecargaPixModel model)
        {
            var sql = new StringBuilder();
            // The column order here must match the order of the values appended below.
            sql.Append("INSERT INTO RECAPP_RECARGA_PIX (RECARGA_PIX_ID, RECARGA_ID, NUMERO_SERIAL, INTEGRACAO_ID, TX_ID, COPIA_COLA, VALOR, SITUACAO, EXPIRA_EM) VALUES (");
            // The key is written as set on the model, so callers obtain it first, for example from
            // GetNewSequence.
            sql.AppendFormat("{0}, ", model.RecargaPixId);
            sql.AppendFormat("{0}, ", model.RecargaId);
            sql.AppendFormat("{0}, ", model.NumeroSerial.ToQuote());
            sql.AppendFormat("{0}, ", model.Integracao_Id.ToQuote());
            sql.AppendFormat("{0}, ", model.Tx_Id.ToQuote());
            sql.AppendFormat("{0}, ", model.CopiaCola.ToQuote());
            sql.AppendFormat("{0}, ", model.Valor.ToQuote());
            sql.AppendFormat("{0}, ", (int)model.Situacao);

            // The date expression also closes the VALUES list.
            if (Connection is Connections.OracleServerConnection)
                sql.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS')) ", model.ExpiraEm.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                sql.AppendFormat("CAST('{0}' AS DATETIME)) ", model.ExpiraEm.ToString("yyyy-MM-dd HH:mm:ss"));

            Connection.ExecuteInsert(sql.ToString());
        }

        /// <summary>
        /// Atualiza uma PIX
        /// </summary>
        public void Update(RecargaPixModel model)
        {
            var sql = new StringBuilder();
            // Only SITUACAO and ID change, and other columns keep their stored values.
            sql.Append("UPDATE RECAPP_RECARGA_PIX SET ");
            sql.AppendFormat("SITUACAO = {0}, ", (int)model.Situacao);
            sql.AppendFormat("ID = {0} ", model.Id.ToQuote());
            // The row is matched by RecargaPixId, rounded to a whole number by Convert.ToInt64.
            sql.AppendFormat("WHERE RECARGA_PIX_ID = {0} ", Convert.ToInt64(model.RecargaPixId));

            Connection.ExecuteUpdate(sql.ToString());
        }
    }
}
