/*
 * Manages a user's saved payment methods in RECAPP_FORMA_PAGAMENTO: lookup by id, the list of a
 * user's undeleted entries, new ids from a sequence, and literal INSERT and UPDATE text that
 * normalises the number, name and expiry date. Delete never removes a row; it sets EXCLUIDO = 1,
 * which Get filters out while Find still returns the row. Insert and Update format each shared
 * column the same way, so a change to how one column is written belongs in both.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;
using System.Text;
using ObroLor.Utils;
using ObroLor.Data.Connections;

namespace ObroLor.Data.Repository
{
    public class FormaPagamentoRepository : IFormaPagamentoRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        /// <summary>
        /// EXCLUIDO is not among the selected columns, yet Get filters on it and Delete sets it, so
        /// it exists on the table without being loaded into the model.
        /// </summary>
        private readonly string _SelectCommand = "SELECT FORMA_PAGAMENTO_ID, USUARIO_ID, TIPO_CARTAO, BANDEIRA_ID, NUMERO, VALIDADE, CODIGO_SEGURANCA, NOME, TOKEN FROM RECAPP_FORMA_PAGAMENTO WHERE 1 = 1";

        public FormaPagamentoRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade forma de pagamento do banco de dados.
        /// Tabela: RECAPP_FORMA_PAGAMENTO
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormaPagamentoModel Find(decimal id)
        {
            var entity = new FormaPagamentoModel();
            Connection.Open();
            // No EXCLUIDO filter is applied here, so a soft-deleted payment method is still
            // returned by id; a missing id gives the empty model, not null.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND FORMA_PAGAMENTO_ID = " + id.ToString()))
            {
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de formas de pagamentos
        /// Tabela: RECAPP_FORMA_PAGAMENTO
        /// </summary>
        /// <param name="usuarioId"></param>
        /// <returns></returns>
        public ICollection<FormaPagamentoModel> Get(decimal usuarioId)
        {
            var collection = new List<FormaPagamentoModel>();
            Connection.Open();

            // Only rows of this user with EXCLUIDO = 0 are listed, so entries marked by Delete
            // drop out.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND EXCLUIDO = 0 AND USUARIO_ID = " + usuarioId.ToString()))
            {
                while (dados.Read())
                {
                    var entity = new FormaPagamentoModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }

        /// <summary>
        /// Retorna a próxima sequência de FORMA_PAGAMENTO_ID
        /// Tabela: RECAPP_FORMA_PAGAMENTO
        /// </summary>
        /// <returns></returns>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_FORMA_PAGAMENTO_ID");
        }

        /// <summary>
        /// Insere uma nova forma de pagamento no banco de dados.
        /// Tabela: RECAPP_FORMA_PAGAMENTO
        /// </summary>
        /// <param name="model"></param>
        public void Insert(FormaPagamentoModel model)
        {
            var strQuery = new StringBuilder();
            strQuery.Append("INSERT INTO RECAPP_FORMA_PAGAMENTO (FORMA_PAGAMENTO_ID, USUARIO_ID, TIPO_CARTAO, BANDEIRA_ID, NUMERO, VALIDADE, CODIGO_SEGURANCA, NOME, TOKEN) VALUES (");
            strQuery.AppendFormat("{0}, ", model.FormaPagamentoId);
            strQuery.AppendFormat("{0}, ", model.UsuarioId);
            strQuery.AppendFormat("{0}, ", model.TipoCartao);
            strQuery.AppendFormat("{0}, ", model.BandeiraId);
            // Spaces are stripped before quoting, so a number typed as 1234 5678 is stored as
            // 12345678; a null Numero makes Replace throw.
            strQuery.AppendFormat("{0}, ", model.Numero.Replace(" ", "").ToQuote());

            // Validade is written as a date only, through TO_DATE for Oracle and as a plain
            // yyyy-MM-dd string literal for any other database, leaving that conversion to the
            // server.
            if (Connection is OracleServerConnection)
                strQuery.AppendFormat("TO_DATE('{0}', 'YYYY-MM-DD'), ", model.Validade.ToString("yyyy-MM-dd"));
            else
                strQuery.AppendFormat("'{0}', ", model.Validade.ToString("yyyy-MM-dd"));
            strQuery.AppendFormat("{0}, ", model.CodigoSeguranca.ToQuote());
            // The holder name is stored uppercased, so ab c becomes AB C; a null Nome makes
            // ToUpper throw.
            strQuery.AppendFormat("{0}, ", model.Nome.ToUpper().ToQuote());
            strQuery.AppendFormat("{0}) ", model.Token.ToQuote());
            Connection.ExecuteInsert(strQuery.ToString());
        }

        /// <summary>
        /// Atualiza a forma de pagamento do usuário no banco de dados
        /// Tabela: RECAPP_FORMA_PAGAMENTO
        /// </summary>
        /// <param name="model"></param>
        public void Update(FormaPagamentoModel model)
        {
            var strQuery = new StringBuilder();
            strQuery.Append("UPDATE RECAPP_FORMA_PAGAMENTO SET ");
            // Every editable column is rewritten on each update, so whatever the model holds
            // replaces what is stored; USUARIO_ID is not in the SET list and never changes here.
            strQuery.AppendFormat("TIPO_CARTAO = {0}, ", model.TipoCartao);
            strQuery.AppendFormat("BANDEIRA_ID = {0}, ", model.BandeiraId);
            strQuery.AppendFormat("NUMERO = {0}, ", model.Numero.Replace(" ", "").ToQuote());
            if (Connection is OracleServerConnection)
                strQuery.AppendFormat("VALIDADE = TO_DATE('{0}', 'YYYY-MM-DD'), ", model.Validade.ToString("yyyy-MM-dd"));
            else
                strQuery.AppendFormat("VALIDADE = '{0}', ", model.Validade.ToString("yyyy-MM-dd"));
            strQuery.AppendFormat("CODIGO_SEGURANCA = {0}, ", model.CodigoSeguranca.ToQuote());
            strQuery.AppendFormat("NOME = {0}, ", model.Nome.ToUpper().ToQuote());
            strQuery.AppendFormat("TOKEN = {0} ", model.Token.ToQuote());
            // The row is matched by FormaPagamentoId alone.
            strQuery.AppendFormat("WHERE FORMA_PAGAMENTO_ID = {0}", model.FormaPagamentoId);
            Connection.ExecuteUpdate(strQuery.ToString());
        }

        /// <summary>
        /// Apaga a forma de pagamento do usuário no banco de dados
        /// Tabela: RECAPP_FORMA_PAGAMENTO
        /// </summary>
        /// <param name="model"></param>
        public void Delete(FormaPagamentoModel model)
        {
            var strQuery = new StringBuilder();
            // Soft delete: the row stays in the table with EXCLUIDO = 1, hidden from Get but still
            // returned by Find.
            strQuery.AppendFormat("UPDATE RECAPP_FORMA_PAGAMENTO SET EXCLUIDO = 1 WHERE FORMA_PAGAMENTO_ID = {0}", model.FormaPagamentoId);
            Connection.ExecuteUpdate(strQuery.ToString());
        }
    }
}
