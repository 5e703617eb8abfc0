/*
 * Reads and writes the ATMTRANSACAO_CEL rows attached to an ATM transaction. The lookups convert
 * the decimal transaction id with Convert.ToInt64, while Insert writes model.AtmTransacao_Id as
 * AppendFormat formats it. The single-row finder returns an empty model instead of null.
 */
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
    public class AtmTransacaoCelRepository : IAtmTransacaoCelRepository
    {
        protected readonly IBaseConnection Connection;
        /// <summary>
        /// WHERE 1 = 1 lets both finders append their filters starting with AND.
        /// </summary>
        private readonly string _SelectCommand = "SELECT ATMTRANSACAO_ID, CEL_NUMERO, CEL_OPERADORA, VALOR FROM ATMTRANSACAO_CEL WHERE 1 = 1";

        public AtmTransacaoCelRepository(IBaseConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Always returns a model; when no row matches, the instance comes back as constructed, so
        /// callers cannot test for null. Convert.ToInt64 rounds a decimal to the nearest integer,
        /// with halves going to the even number, so 12.5 becomes 12.
        /// </summary>
        public AtmTransacaoCelModel Find(decimal atmTransacao_Id, string cel_Numero)
        {
            AtmTransacaoCelModel atmTransacaoCelModel = new AtmTransacaoCelModel();
            string cmdText = this._SelectCommand + string.Format(" AND ATMTRANSACAO_ID = {0} AND CEL_NUMERO = {1}", Convert.ToInt64(atmTransacao_Id), QuoteInject.ToQuote(cel_Numero ?? string.Empty));
            this.Connection.Open();
            using (IDataReader rd = this.Connection.ExecuteDataReader(cmdText))
            {
                if (rd.Read())
                    atmTransacaoCelModel.Load(rd);
            }
            return atmTransacaoCelModel;
        }

        /// <summary>
        /// Returns every row for the transaction in the order the reader yields them, or an empty
        /// list when there are none.
        /// </summary>
        public List<AtmTransacaoCelModel> GetByAtmTransacao_Id(decimal atmTransacao_Id)
        {
            List<AtmTransacaoCelModel> transacaoCelModelList = new List<AtmTransacaoCelModel>();
            string cmdText = this._SelectCommand + string.Format(" AND ATMTRANSACAO_ID = {0}", Convert.ToInt64(atmTransacao_Id));
            this.Connection.Open();
            using (IDataReader rd = this.Connection.ExecuteDataReader(cmdText))
            {
                while (rd.Read())
                {
                    AtmTransacaoCelModel transacaoCelModel = new AtmTransacaoCelModel();
                    transacaoCelModel.Load(rd);
                    transacaoCelModelList.Add(transacaoCelModel);
                }
            }
            return transacaoCelModelList;
        }

        public void Insert(AtmTransacaoCelModel model)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("INSERT INTO ATMTRANSACAO_CEL (ATMTRANSACAO_ID, CEL_NUMERO, CEL_OPERADORA, VALOR) VALUES (");
            stringBuilder.AppendFormat("{0}, ", model.AtmTransacao_Id);
            // The phone number goes through QuoteInject.ToQuote, while CEL_Operadora is written as
            // is.
            stringBuilder.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CEL_Numero));
            stringBuilder.AppendFormat("{0}, ", model.CEL_Operadora);
            // Written with a dot whatever the culture: 25.00.
            stringBuilder.AppendFormat("{0}) ", model.Valor.ToString(CultureInfo.InvariantCulture));
            this.Connection.ExecuteInsert(stringBuilder.ToString());
        }
    }
}
