/*
 * Loads one agent's RECPOS_AGENTE_CFGT row into a PosAgenteCfgCTModel by AGENTE_ID. It does no
 * writes.
 */
using System.Data;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using ObroLor.Utils;

namespace ObroLor.Data.Repository
{
    public class PosAgenteCfgCTRepository : Contracts.IPosAgenteCfgCTRepository
    {
        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT AGENTE_ID, PERCCOMISSAO, BOLVALMIN, BOLVALMAX, BOLALERTA, BOLBLOQ, BOLVENCTODIA, BOLVALORTX, CREDITOVALLIMITE, PAGBOLCAIXA " +
                     "FROM RECPOS_AGENTE_CFGT WHERE 1 = 1";

        public PosAgenteCfgCTRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Returns an unloaded model when the agent has no row. If several rows share the
        /// AGENTE_ID, only the first one read is used.
        /// </summary>
        public PosAgenteCfgCTModel GetConfigAgente(decimal agenteId)
        {
            var model = new PosAgenteCfgCTModel();
            using (IDataReader reader = Connection.ExecuteDataReader(_SelectCommand + " AND AGENTE_ID = " + agenteId.ToString()))
            {
                if (reader.Read()) model.Load(reader);
            }

            return model;
        }
    }
}
