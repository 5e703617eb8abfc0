using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;

namespace ObroLor.Data.Repository
{
    /// <summary>
    /// Customers in RECAPP_CLIENTE.
    /// </summary>
    public class ClienteRepository : IClienteRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT CLIENTE_ID, NOME, SENHA, ATIVO FROM RECAPP_CLIENTE WHERE 1 = 1";

        public ClienteRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade Cliente do banco de dados
        /// Campo: RECAPP_CLIENTE
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ClienteModel Find(decimal id)
        {
            var entity = new ClienteModel();
            Connection.Open();
            // A missing id returns an unloaded model, not null.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND CLIENTE_ID = " + id.ToString()))
            {
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de clientes
        /// </summary>
        /// <returns></returns>
        public ICollection<ClienteModel> Get()
        {
            var collection = new List<ClienteModel>();
            Connection.Open();

            // Returns every customer, whatever its ATIVO value.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand))
            {
                while (dados.Read())
                {
                    var entity = new ClienteModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }

        /// <summary>
        /// Retorna a próxima sequência de CLIENTE_ID
        /// Tabela: RECAPP_CLIENTE
        /// </summary>
        /// <returns></returns>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_CLIENTE_ID");
        }

        /// <summary>
        /// Verifica se senha informada é válida para o cliente
        /// Campo: RECAPP_CLIENTE
        /// </summary>
        /// <param name="id"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool CheckPassword(decimal id, string password)
        {
            // Unlike the other reads, this does not call Open, so the connection must already be
            // open. It returns true when a row matches both the id and the exact SENHA text. ATIVO
            // is not checked.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + $" AND CLIENTE_ID = {id} AND SENHA = {password.ToQuote()}"))
            {
                if (dados.Read())
                    return true;
            }
            return false;
        }
    }
}
