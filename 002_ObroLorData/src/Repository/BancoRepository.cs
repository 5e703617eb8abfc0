/*
 * Reads banks from RECAPP_BANCO, either one bank by BANCO_ID or the list of active banks.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;
using System.Data;

namespace ObroLor.Data.Repository
{
    public class BancoRepository : IBancoRepository
    {
        protected readonly IBaseConnection Connection;
        private readonly string _SelectCommand = "SELECT BANCO_ID, CODIGO, BANCO, ICONE, ATIVO FROM RECAPP_BANCO WHERE 1 = 1";

        public BancoRepository(IBaseConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Does not filter on ATIVO, so an inactive bank can still be found by id. When no row
        /// matches, an empty BancoModel is returned instead of null.
        /// </summary>
        public BancoModel Find(decimal id)
        {
            var model = new BancoModel();

            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(this._SelectCommand + " AND BANCO_ID = " + id.ToString()))
            {
                if (rd.Read())
                    model.Load(rd);
            }

            return model;
        }

        /// <summary>
        /// Returns only rows with ATIVO = 1, ordered by CODIGO, or an empty list when none are
        /// active.
        /// </summary>
        public ICollection<BancoModel> Get()
        {
            var models = new List<BancoModel>();

            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(this._SelectCommand + " AND ATIVO = 1 ORDER BY CODIGO"))
            {
                while (rd.Read())
                {
                    var model = new BancoModel();
                    model.Load(rd);

                    models.Add(model);
                }
            }

            return models;
        }
    }
}
