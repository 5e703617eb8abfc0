/*
 * Reads card brands from RECAPP_BANDEIRA, either one row by id or the list of active ones, loading
 * each row into a BandeiraModel. Both queries extend the shared _SelectCommand, whose WHERE 1 = 1
 * lets each method append its own AND clause.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;

namespace ObroLor.Data.Repository
{
    public class BandeiraRepository : IBandeiraRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT BANDEIRA_ID, BANDEIRA, VALOR, ICONE, ATIVO, VALIDAR, CLEAR_SALE_CODE FROM RECAPP_BANDEIRA WHERE 1 = 1";

        public BandeiraRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade bandeira do banco de dados
        /// Tabela: RECAPP_BANDEIRA
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BandeiraModel Find(decimal id)
        {
            var entity = new BandeiraModel();
            Connection.Open();
            // Unlike Get, no ATIVO filter is applied here, so an inactive brand is still found by
            // its id.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND BANDEIRA_ID = " + id.ToString()))
            {
                // When no row matches, the freshly constructed model is returned unloaded instead
                // of null, so a miss cannot be detected with a null check.
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de bandeiras
        /// Tabela: RECAPP_BANDEIRA
        /// </summary>
        /// <returns></returns>
        public ICollection<BandeiraModel> Get()
        {
            var collection = new List<BandeiraModel>();
            Connection.Open();

            // Only rows with ATIVO = 1 are listed; with no active brands the result is an empty
            // list.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND ATIVO = 1"))
            {
                while (dados.Read())
                {
                    var entity = new BandeiraModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }
    }
}
