/*
 * Reads terms of use from RECAPP_TERMO_USO into TermoUsoModel objects, either a single row by
 * TERMO_USO_ID or every row. Both methods open the connection, run the shared _SelectCommand with
 * any extra AND clause, and let Load copy the current reader row into the model.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;

namespace ObroLor.Data.Repository
{
    public class TermoUsoRepository : ITermoUsoRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT TERMO_USO_ID, TERMO_USO FROM RECAPP_TERMO_USO WHERE 1 = 1";

        public TermoUsoRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade termo de uso do banco de dados
        /// Tabela: RECAPP_TERMO_USO
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TermoUsoModel Find(decimal id)
        {
            var entity = new TermoUsoModel();
            Connection.Open();
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND TERMO_USO_ID = " + id.ToString()))
            {
                // If the id matches nothing, the model stays as constructed and is still returned,
                // so a missing row does not give null.
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de termo de uso
        /// Tabela: RECAPP_TERMO_USO
        /// </summary>
        /// <returns></returns>
        public ICollection<TermoUsoModel> Get()
        {
            var collection = new List<TermoUsoModel>();
            Connection.Open();

            // The bare select runs with no extra clause and no ORDER BY, so all rows come back in
            // database order.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand))
            {
                while (dados.Read())
                {
                    var entity = new TermoUsoModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }
    }
}
