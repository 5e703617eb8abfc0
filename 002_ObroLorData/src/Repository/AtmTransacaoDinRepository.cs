/*
 * Reports how many banknotes an ATM holds and records banknote lines per transaction.
 * GetAtmCofreCedulas joins ATMTRANSACAO_DIN to ATMTRANSACAO and collapses the result into one row
 * per note value. Insert adds a single note line. Both methods work through the connection passed
 * to the constructor.
 */
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmTransacaoDinRepository : IAtmTransacaoDinRepository
    {
        protected readonly IBaseConnection Connection;

        public AtmTransacaoDinRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Counts notes per VALCEDULA over the ATM's transactions that have SITUACAO = 1 and no
        /// ATMSANGRIA_ID. Example: note lines of 50 x 3 and 50 x 2 on two such transactions produce
        /// one model with value 50 and quantity 5. Returns an empty list when no transaction
        /// qualifies.
        /// </summary>
        public List<AtmCofreDinModel> GetAtmCofreCedulas(int atm_Id)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("SELECT D.VALCEDULA, SUM(D.QTDCEDULA) AS QTDCEDULA ");
            strSql.Append("FROM ATMTRANSACAO_DIN D ");
            strSql.Append("INNER JOIN ATMTRANSACAO T ON D.ATMTRANSACAO_ID = T.ATMTRANSACAO_ID ");
            strSql.Append($"WHERE T.SITUACAO = 1 AND T.ATMSANGRIA_ID IS NULL AND T.ATM_ID = {atm_Id} ");
            strSql.Append("GROUP BY D.VALCEDULA ");

            List<AtmCofreDinModel> lista = new List<AtmCofreDinModel>();

            Connection.Open();
            using (IDataReader dr = Connection.ExecuteDataReader(strSql.ToString() + " "))
            {
                AtmCofreDinModel model;
                while (dr.Read())
                {
                    model = new AtmCofreDinModel();
                    model.Load(dr);
                    lista.Add(model);
                }
            }

            return lista;
        }

        public void Insert(AtmTransacaoDinModel model)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("INSERT INTO ATMTRANSACAO_DIN (ATMTRANSACAO_ID, VALCEDULA, QTDCEDULA) VALUES (");
            strSql.AppendFormat("{0}, ", (int)model.AtmTransacao_Id);
            // The note value is formatted with InvariantCulture, so a fractional value keeps a dot
            // and stays a single SQL literal.
            strSql.AppendFormat("{0}, ", model.ValCedula.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}) ", model.QtdCedula);

            Connection.ExecuteInsert(strSql.ToString());
        }
    }
}
