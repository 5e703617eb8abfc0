/*
 * Stores and reads the transport-card lines of a recharge in RECAPP_RECARGA_CT: single rows by
 * their own id, all rows belonging to one RECARGA_ID, and new rows written as literal INSERT text.
 * New ids come from the RECAPP_RECARGA_CT_ID sequence through GetNewSequence, while Insert writes
 * whatever RecargaCartaoTransporteId the model already carries.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ObroLor.Utils;

namespace ObroLor.Data.Repository
{
    public class RecargaCartaoTransporteRepository : IRecargaCartaoTransporteRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        /// <summary>
        /// Ends in WHERE 1 = 1 so Find and GetByRecargaId can both append an AND condition without
        /// checking whether a WHERE is already present.
        /// </summary>
        private readonly string _SelectCommand = "SELECT RECARGA_CT_ID, RECARGA_ID, CARTAO_TRANSPORTE, CARTAO_TRANSPORTE_ID, VALOR FROM RECAPP_RECARGA_CT WHERE 1 = 1";
        public RecargaCartaoTransporteRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade recarga cartão transporte do banco de dados.
        /// Tabela: RECAPP_RECARGA_CT
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RecargaCartaoTransporteModel Find(decimal id)
        {
            var entity = new RecargaCartaoTransporteModel();
            Connection.Open();
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND RECARGA_CT_ID = " + id.ToString()))
            {
                // An id with no row leaves the new model unloaded, and it is returned as is rather
                // than null.
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de recargas cartão transporte pelo recargaId
        /// Tabela: RECAPP_RECARGA_CT
        /// </summary>
        /// <param name="recargaId"></param>
        /// <returns></returns>
        public ICollection<RecargaCartaoTransporteModel> GetByRecargaId(decimal recargaId)
        {
            var collection = new List<RecargaCartaoTransporteModel>();
            Connection.Open();

            // Returns every card line linked to the recharge; an unknown recargaId yields an empty
            // list rather than null.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND RECARGA_ID = " + recargaId.ToString()))
            {
                while (dados.Read())
                {
                    var entity = new RecargaCartaoTransporteModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }

        /// <summary>
        /// Retorna a próxima sequência de RECARGA_CT_ID
        /// Tabela: RECAPP_RECARGA_CT
        /// </summary>
        /// <returns></returns>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_RECARGA_CT_ID");
        }

        /// <summary>
        /// Insere uma nova recarga cartão transporte no banco de dados.
        /// Tabela: RECAPP_RECARGA_CT
        /// </summary>
        /// <param name="model"></param>
        public void Insert(RecargaCartaoTransporteModel model)
        {
            var strQuery = new StringBuilder();
            strQuery.Append("INSERT INTO RECAPP_RECARGA_CT (RECARGA_CT_ID, RECARGA_ID, CARTAO_TRANSPORTE, CARTAO_TRANSPORTE_ID, VALOR) VALUES (");
            strQuery.AppendFormat("{0}, ", model.RecargaCartaoTransporteId);
            strQuery.AppendFormat("{0}, ", model.RecargaId);
            strQuery.AppendFormat("{0}, ", model.CartaoTransporte.ToQuote());
            strQuery.AppendFormat("{0}, ", model.CartaoTransporteId.ToQuote());
            // The amount is formatted with InvariantCulture so the decimal separator is always a
            // period; under a culture such as pt-BR, 12.50 would otherwise become 12,50 and be
            // read as two separate SQL values.
            strQuery.AppendFormat("{0}) ", model.Valor.ToString(CultureInfo.InvariantCulture));
            Connection.ExecuteInsert(strQuery.ToString());
        }
    }
}
