/*
 * Persists recharges in RECAPP_RECARGA: lookups by id, by user with the newest first, and by
 * situation and type, an INSERT that stamps the current time, and an UPDATE that records
 * authorization details, error text, situation and the three CLEAR_SALE columns. Ids are written
 * through Convert.ToInt64, and each date becomes an Oracle TO_DATE or a CAST AS DATETIME depending
 * on the connection type. Insert and Update both cut ERRO to 200 characters.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class RecargaRepository : IRecargaRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT RECARGA_ID, CLIENTE_ID, USUARIO_ID, BOLETO, FORMA_PAGAMENTO_ID, CONTA_BANCARIA_ID, CONTA_BANCARIA_DEST_ID, DATA_HORA, TOTAL, TRANSACAO, TRANSACAO_UUID, AUTORIZACAO, SITUACAO, ERRO, CLEAR_SALE_CODE, CLEAR_SALE_STATUS, CLEAR_SALE_SCORE, AUTORIZACAO_CLIENTE_ID, AUTORIZACAO_DATA_HORA FROM RECAPP_RECARGA WHERE 1 = 1";

        public RecargaRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade recarga do banco de dados.
        /// Tabela: RECAPP_RECARGA
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RecargaModel Find(decimal id)
        {
            var entity = new RecargaModel();
            Connection.Open();
            // Convert.ToInt64 writes the decimal id as a plain integer, so a value with scale such
            // as 15.0 appears as 15, and a fractional value is rounded to the nearest whole
            // number, with ties going to the even one.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + $" AND RECARGA_ID = {Convert.ToInt64(id)}"))
            {
                if (dados.Read())
                {
                    entity.Load(dados);
                }
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de recargas
        /// Tabela: RECAPP_RECARGA
        /// </summary>
        /// <param name="usuarioId"></param>
        /// <returns></returns>
        public ICollection<RecargaModel> Get(decimal usuarioId)
        {
            var collection = new List<RecargaModel>();
            Connection.Open();

            // ORDER BY DATA_HORA DESC puts the latest recharge first; it sits at the end because
            // nothing else is appended after it.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + $" AND USUARIO_ID = {Convert.ToInt64(usuarioId)} ORDER BY DATA_HORA DESC"))
            {
                while (dados.Read())
                {
                    var entity = new RecargaModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }

        /// <summary>
        /// Retorna uma Lista de dados do tipo RecargaModel do banco
        /// Criterio de filtro é o estado e o boleto
        /// </summary>
        /// <param name="recargaSituacao"></param>
        /// <param name="recargaTipo"></param>
        /// <returns></returns>
        public ICollection<RecargaModel> GetBySituacao(RecargaSituacao recargaSituacao, RecargaTipo recargaTipo)
        {
            var collection = new List<RecargaModel>();
            Connection.Open();

            // Both enums are compared by their integer values, so the numbers stored in SITUACAO
            // and BOLETO have to match the enum members.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND SITUACAO = " + ((int)recargaSituacao) + " AND BOLETO = " + ((int)recargaTipo)))
            {
                while (dados.Read())
                {
                    var entity = new RecargaModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }

        /// <summary>
        /// Retorna a próxima sequência de RECARGA_ID
        /// Tabela: RECAPP_RECARGA
        /// </summary>
        /// <returns></returns>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_RECARGA_ID");
        }

        /// <summary>
        /// Insere uma nova recarga no banco de dados.
        /// Tabela: RECAPP_RECARGA
        /// </summary>
        /// <param name="model"></param>
        public void Insert(RecargaModel model)
        {
            // The timestamp is assigned to the caller's model before the SQL is built, so after
            // Insert that model carries the insert time, of which only whole seconds reach the
            // database because of the format string.
            model.DataHora = DateTime.Now;
            var strQuery = new StringBuilder();
            strQuery.Append("INSERT INTO RECAPP_RECARGA (RECARGA_ID, CLIENTE_ID, USUARIO_ID, BOLETO, FORMA_PAGAMENTO_ID, CONTA_BANCARIA_ID, CONTA_BANCARIA_DEST_ID, DATA_HORA, TOTAL, ERRO, SITUACAO) VALUES (");
            strQuery.AppendFormat("{0}, ", model.RecargaId);
            strQuery.AppendFormat("{0}, ", model.ClienteId);
            strQuery.AppendFormat("{0}, ", model.UsuarioId);
            strQuery.AppendFormat("{0}, ", (int)model.Boleto);
            // Optional foreign keys without a value are written as the keyword NULL, keeping the
            // VALUES list complete.
            strQuery.AppendFormat("{0}, ", model.FormaPagamentoId.HasValue ? model.FormaPagamentoId.Value.ToString() : "NULL");
            strQuery.AppendFormat("{0}, ", model.ContaBancariaId.HasValue ? model.ContaBancariaId.Value.ToString() : "NULL");
            strQuery.AppendFormat("{0}, ", model.ContaBancariaDestId.HasValue ? model.ContaBancariaDestId.Value.ToString() : "NULL");

            if (Connection is OracleServerConnection)
                strQuery.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.DataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                strQuery.AppendFormat("CAST('{0}' AS DATETIME), ", model.DataHora.ToString("yyyy-MM-dd HH:mm:ss"));
            strQuery.AppendFormat("{0}, ", model.Total.ToQuote());
            // An error longer than 200 characters is cut to its first 200, so a 250-character
            // message keeps characters 0 to 199; a null Erro compares false against 200 and goes
            // straight to ToQuote.
            strQuery.AppendFormat("{0}, ", model.Erro?.Length > 200 ? model.Erro.Substring(0, 200).ToQuote() : model.Erro.ToQuote());
            strQuery.AppendFormat("{0}) ", (int)model.Situacao);
            Connection.ExecuteInsert(strQuery.ToString());
        }

        /// <summary>
        /// Atualiza uma recarga no banco de dados.
        /// Campo: RECAPP_RECARGA
        /// </summary>
        /// <param name="model"></param>
        public void Update(RecargaModel model)
        {
            var strQuery = new StringBuilder();
            strQuery.Append("UPDATE RECAPP_RECARGA SET ");
            strQuery.AppendFormat("TRANSACAO_UUID = {0}, ", model.TransacaoUuId.ToQuote());
            strQuery.AppendFormat("TRANSACAO = {0}, ", model.Transacao.ToQuote());
            strQuery.AppendFormat("AUTORIZACAO = {0}, ", model.Autorizacao.ToQuote());
            // When AutorizacaoDataHora has no value the whole assignment is left out, so the
            // stored AUTORIZACAO_DATA_HORA keeps its previous value instead of being cleared.
            if (model.AutorizacaoDataHora.HasValue)
            {
                if (Connection is OracleServerConnection)
                    strQuery.AppendFormat("AUTORIZACAO_DATA_HORA = TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS'), ", model.AutorizacaoDataHora.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                else
                    strQuery.AppendFormat("AUTORIZACAO_DATA_HORA = CAST('{0}' AS DATETIME), ", model.AutorizacaoDataHora.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            strQuery.AppendFormat("AUTORIZACAO_CLIENTE_ID = {0}, ", model.AutorizacaoClienteId.ToQuote());
            strQuery.AppendFormat("ERRO = {0}, ", model.Erro?.Length > 200 ? model.Erro.Substring(0, 200).ToQuote() : model.Erro.ToQuote());
            // These fragments end in a bare comma with no trailing space; the next column name
            // still parses, and the WHERE fragment supplies its own leading space.
            strQuery.AppendFormat("SITUACAO = {0},", (int)model.Situacao);
            strQuery.AppendFormat("CLEAR_SALE_CODE = {0},", model.ClearSaleCode.ToQuote());
            strQuery.AppendFormat("CLEAR_SALE_STATUS = {0},", model.ClearSaleStatus.ToQuote());
            strQuery.AppendFormat("CLEAR_SALE_SCORE = {0}", model.ClearSaleScore.ToQuote());
            // Only the row with this RECARGA_ID is changed, and the id is rendered with
            // Convert.ToInt64 as in Find.
            strQuery.AppendFormat(" WHERE RECARGA_ID = {0}", Convert.ToInt64(model.RecargaId));
            Connection.ExecuteUpdate(strQuery.ToString());
        }
    }
}
