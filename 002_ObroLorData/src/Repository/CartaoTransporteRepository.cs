using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;
using System.Text;

namespace ObroLor.Data.Repository
{
    /// <summary>
    /// Transport cards per user. A delete is logical: EXCLUIDO = 1 marks the row, and the row stays
    /// in the table.
    /// </summary>
    public class CartaoTransporteRepository : ICartaoTransporteRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT CARTAO_TRANSPORTE_ID, USUARIO_ID, CARTAO_TRANSPORTE, APELIDO, EXCLUIDO FROM RECAPP_CARTAO_TRANSPORTE WHERE 1 = 1";

        public CartaoTransporteRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade Cartao de Transporte do banco de dados
        /// Campo: RECAPP_CARTAO_TRANSPORTE
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CartaoTransporteModel Find(decimal id)
        {
            var entity = new CartaoTransporteModel();
            Connection.Open();
            // This does not filter on EXCLUIDO, so a deleted card can still be found by id. A
            // missing id returns an unloaded model.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND CARTAO_TRANSPORTE_ID = " + id.ToString()))
            {
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de Cartões transporte pelo id do usuário
        /// Campo: RECAPP_CARTAO_TRANSPORTE
        /// </summary>
        /// <param name="usuarioId"></param>
        /// <returns></returns>
        public ICollection<CartaoTransporteModel> Get(decimal usuarioId)
        {
            var collection = new List<CartaoTransporteModel>();
            Connection.Open();

            // Lists only the user's cards that are not deleted. The result is an empty list when
            // there are none.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND EXCLUIDO = 0 AND USUARIO_ID = " + usuarioId.ToString()))
            {
                while (dados.Read())
                {
                    var entity = new CartaoTransporteModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }

        /// <summary>
        /// Retorna a próxima sequência de CARTAO_TRANSPORTE_ID
        /// Tabela: RECAPP_CARTAO_TRANSPORTE
        /// </summary>
        /// <returns></returns>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_CARTAO_TRANSPORTE_ID");
        }

        /// <summary>
        /// Insere um novo Cartão de transporte no banco de dados
        /// Campo: RECAPP_CARTAO_TRANSPORTE
        /// </summary>
        /// <param name="model"></param>
        public void Insert(CartaoTransporteModel model)
        {
            var strQuery = new StringBuilder();
            // EXCLUIDO is not set here, so it takes the table's value for omitted columns. Get
            // shows the new card only if that value is 0.
            strQuery.Append("INSERT INTO RECAPP_CARTAO_TRANSPORTE (CARTAO_TRANSPORTE_ID, USUARIO_ID, CARTAO_TRANSPORTE, APELIDO) VALUES (");
            strQuery.AppendFormat("{0}, ", model.CartaoTransporteId);
            strQuery.AppendFormat("{0}, ", model.UsuarioId);
            strQuery.AppendFormat("{0}, ", model.CartaoTransporte.ToQuote());
            // The nickname is stored upper-case. A null Apelido throws before any SQL is run.
            strQuery.AppendFormat("{0}) ", model.Apelido.ToUpper().ToQuote());
            Connection.ExecuteInsert(strQuery.ToString());
        }

        /// <summary>
        /// Atualiza o Cartão de transporte do usuário no banco de dados
        /// Campo: RECAPP_CARTAO_TRANSPORTE
        /// </summary>
        /// <param name="model"></param>
        public void Update(CartaoTransporteModel model)
        {
            var strQuery = new StringBuilder();
            strQuery.Append("UPDATE RECAPP_CARTAO_TRANSPORTE SET ");
            strQuery.AppendFormat("CARTAO_TRANSPORTE = {0}, ", model.CartaoTransporte.ToQuote());
            // Update also upper-cases the nickname, so both paths store the same casing. Owner and
            // EXCLUIDO are left unchanged.
            strQuery.AppendFormat("APELIDO = {0} ", model.Apelido.ToUpper().ToQuote());
            strQuery.AppendFormat("WHERE CARTAO_TRANSPORTE_ID = {0}", model.CartaoTransporteId);
            Connection.ExecuteUpdate(strQuery.ToString());
        }

        /// <summary>
        /// Exclui o Cartão de transporte do usuário no banco de dados
        /// Campo: RECAPP_CARTAO_TRANSPORTE
        /// </summary>
        /// <param name="model"></param>
        public void Delete(CartaoTransporteModel model)
        {
            var strQuery = new StringBuilder();
            // Soft delete: the row stays, Get hides it, and Find still returns it.
            strQuery.AppendFormat("UPDATE RECAPP_CARTAO_TRANSPORTE SET EXCLUIDO = 1 WHERE CARTAO_TRANSPORTE_ID = {0}", model.CartaoTransporteId);
            Connection.ExecuteUpdate(strQuery.ToString());
        }
    }
}
