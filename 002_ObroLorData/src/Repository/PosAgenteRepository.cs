/*
 * Reads one RECPOS_AGENTE row by AGENTE_ID into a PosAgenteModel; it writes nothing.
 */
using System.Data;

using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using ObroLor.Data.Models;

namespace ObroLor.Data.Repository
{
    public class PosAgenteRepository : Contracts.IPosAgenteRepository
    {
        protected readonly IBaseConnection Connection;

        public PosAgenteRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// The column list is written inline here, and an unloaded model rather than null comes
        /// back when no agent matches.
        /// </summary>
        public PosAgenteModel Find(decimal id)
        {
            PosAgenteModel model = new PosAgenteModel();
            string command = "SELECT AGENTE_ID, AGENTETIPO_ID, IDPESSOA, OBSERVACAO, SITUACAO, EMAIL, CELULAR FROM RECPOS_AGENTE WHERE AGENTE_ID = " + id.ToString();

            using (IDataReader reader = Connection.ExecuteDataReader(command))
            {
                if (reader.Read()) model.Load(reader);
            }

            return model;
        }
    }
}
