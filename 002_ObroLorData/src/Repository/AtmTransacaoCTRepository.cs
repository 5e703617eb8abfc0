/*
 * Reads and writes ATMTRANSACAO_CT rows, each pairing a transaction id with a CT_NUMERO and a
 * VALOR. The two query methods add AND filters to the shared _SelectCommand, call Connection.Open,
 * and fill models through their Load method. Insert builds a literal INSERT statement and hands it
 * to ExecuteInsert.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmTransacaoCTRepository : IAtmTransacaoCTRepository
    {
        protected readonly IBaseConnection Connection;
        /// <summary>
        /// The WHERE 1 = 1 tail lets every method append its filters starting with AND, without
        /// checking whether a WHERE clause already exists.
        /// </summary>
        private readonly string _SelectCommand = "SELECT ATMTRANSACAO_ID, CT_NUMERO, VALOR FROM ATMTRANSACAO_CT WHERE 1 = 1";

        public AtmTransacaoCTRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Find

        /// <summary>
        /// When no row matches, the returned model stays in its newly constructed state rather than
        /// being null, and only the first row read is loaded. Convert.ToInt64 rounds the decimal id
        /// to the nearest whole number, with ties going to the even number: 12.7 becomes 13 and
        /// 12.5 becomes 12.
        /// </summary>
        public AtmTransacaoCTModel Find(decimal atmTransacao_Id, string ct_Numero)
        {
            AtmTransacaoCTModel model = new AtmTransacaoCTModel();

            Connection.Open();
            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + $" AND ATMTRANSACAO_ID = {Convert.ToInt64(atmTransacao_Id)} AND CT_NUMERO = {QuoteInject.ToQuote(ct_Numero)}"))
            {
                if (dr.Read())
                {
                    model.Load(dr);
                }
            }

            return model;
        }

        #endregion

        #region GetByAtmTransacao_Id

        /// <summary>
        /// Returns every matching row in reader order. An empty list means no row matched.
        /// </summary>
        public List<AtmTransacaoCTModel> GetByAtmTransacao_Id(decimal atmTransacao_Id)
        {
            List<AtmTransacaoCTModel> lista = new List<AtmTransacaoCTModel>();

            Connection.Open();
            using (IDataReader dr = Connection.ExecuteDataReader(_SelectCommand + $" AND ATMTRANSACAO_ID = {Convert.ToInt64(atmTransacao_Id)}"))
            {
                AtmTransacaoCTModel model;
                while (dr.Read())
                {
                    model = new AtmTransacaoCTModel();
                    model.Load(dr);
                    lista.Add(model);
                }
            }

            return lista;
        }

        #endregion

        #region Insert

        public void Insert(AtmTransacaoCTModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO ATMTRANSACAO_CT (ATMTRANSACAO_ID, CT_NUMERO, VALOR) VALUES (");
            strSql.AppendFormat("{0}, ", model.AtmTransacao_Id);
            strSql.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CT_Numero));
            // InvariantCulture keeps a dot as the decimal separator, so 10.5 is written as 10.5.
            // Under a comma culture it would become 10,5, which SQL would read as two separate
            // values.
            strSql.AppendFormat("{0}) ", model.Valor.ToString(CultureInfo.InvariantCulture));

            Connection.ExecuteInsert(strSql.ToString());
        }

        #endregion
    }
}
