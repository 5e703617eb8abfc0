/*
 * Reads RECAPP_CONTA_BANCARIA_DEST rows into ContaBancariaDestModel objects, either one row by id
 * or every row with ATIVO = 1. It does no writes. Each method opens the connection, appends one
 * filter to _SelectCommand and loads rows through model.Load.
 */
using System.Collections.Generic;
using System.Data;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;

namespace ObroLor.Data.Repository
{
    public class ContaBancariaDestRepository : IContaBancariaDestRepository
    {
        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT CONTA_BANCARIA_DEST_ID, BANCO_ID, AGENCIA, CONTA, CPF_CNPJ, NOME, ATIVO FROM RECAPP_CONTA_BANCARIA_DEST WHERE 1 = 1";

        public ContaBancariaDestRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Returns an unloaded model rather than null when the id is absent. It has no ATIVO
        /// filter, so inactive rows are still found here.
        /// </summary>
        public ContaBancariaDestModel Find(decimal id)
        {
            ContaBancariaDestModel model = new ContaBancariaDestModel();

            Connection.Open();
            using (IDataReader reader = Connection.ExecuteDataReader(_SelectCommand + " AND CONTA_BANCARIA_DEST_ID = " + id.ToString()))
            {
                if (reader.Read()) model.Load(reader);
            }

            return model;
        }

        /// <summary>
        /// Lists only rows with ATIVO = 1 and returns an empty list when there are none. The
        /// finally block disposes the reader even if Load throws.
        /// </summary>
        public ICollection<ContaBancariaDestModel> Get()
        {
            List<ContaBancariaDestModel> models = new List<ContaBancariaDestModel>();

            Connection.Open();
            var reader = Connection.ExecuteDataReader(_SelectCommand + " AND ATIVO = 1");
            try
            {
                while (reader.Read())
                {
                    var model = new ContaBancariaDestModel();
                    model.Load(reader);
                    models.Add(model);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return models;
        }
    }
}
