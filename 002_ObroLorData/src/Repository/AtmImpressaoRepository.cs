/*
 * Fetches one RECPOS_IMPRESSAO row by its id and maps it into an AtmImpressaoModel, using the
 * shared connection.
 */
using ObroLor.Utils;

using System.Data;

namespace ObroLor.Data.Repository
{
    public class AtmImpressaoRepository : ObroLor.Data.Contracts.IAtmImpressaoRepository
    {
        protected readonly Utils.Contracts.IBaseConnection Connection;

        private readonly string _SelectCommand = @"SELECT IMPRESSAO_ID, IMPRESSAO, TAMANHO_IMPRESSAO 
                                                   FROM RECPOS_IMPRESSAO 
                                                   WHERE 1 = 1";

        public AtmImpressaoRepository(Utils.Contracts.IBaseConnection connection)
        {
            this.Connection = connection;
        }

        public Models.AtmImpressaoModel Find(int impressaoId)
        {
            Connection.Open();

            // The id is appended as its integer text after the WHERE 1 = 1 base. Only the first
            // row read is mapped, and null is returned when none matches.
            using (IDataReader dr = this.Connection.ExecuteDataReader(this._SelectCommand + " AND IMPRESSAO_ID = " + impressaoId.ToString()))
            {
                if (dr.Read())
                {
                    Models.AtmImpressaoModel ret = new Models.AtmImpressaoModel();
                    ret.Load(dr);

                    return ret;
                }

                return null;
            }
        }
    }
}
