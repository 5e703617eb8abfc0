/*
 * Reads and updates ATMCARTAO rows on the shared connection by building SQL text. Lookups by id or
 * by partner return AtmCartaoModel objects. The password check tests whether a row matches both id
 * and SENHA. The updates write a new password, or a token number with its expiry. The read methods
 * open the connection first; the update methods do not, and rely on it being open already.
 */
using ObroLor.Data.Models;

using ObroLor.Utils;

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmCartaoRepository : ObroLor.Data.Contracts.IAtmCartaoRepository
    {
        protected readonly Utils.Contracts.IBaseConnection Connection;

        private readonly string _SelectCommand = @"SELECT ATMCARTAO_ID, IDPARCEIRO, NMOPERADOR, SENHA, SITUACAO, TOKEN_REQ, TOKEN_FONECEL, TOKEN_NUMERO, TOKEN_DATAVAL, GERBOLSANGRIA 
                                                   FROM ATMCARTAO 
                                                   WHERE 1 = 1";


        public AtmCartaoRepository(Utils.Contracts.IBaseConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Convert.ToInt64 rounds the decimal id to the nearest whole number, with ties going to
        /// the even one (2.5 gives 2), before it enters the filter. When no row matches, the method
        /// returns null.
        /// </summary>
        public AtmCartaoModel Find(decimal numeroInterno)
        {
            Connection.Open();

            using (IDataReader dr = this.Connection.ExecuteDataReader(this._SelectCommand + string.Format(" AND ATMCARTAO_ID = {0}", Convert.ToInt64(numeroInterno))))
            {
                if (dr.Read())
                {
                    AtmCartaoModel ret = new AtmCartaoModel();
                    ret.Load(dr);

                    return ret;
                }

                return null;
            }
        }

        /// <summary>
        /// Only rows with SITUACAO = 1 are returned, and no match gives an empty list, never null.
        /// The finally block disposes the reader even when Load throws partway through.
        /// </summary>
        public List<AtmCartaoModel> FindAtivoByIdParceiro(int idParceiro)
        {
            List<AtmCartaoModel> ret = new List<AtmCartaoModel>();

            Connection.Open();
            IDataReader dr = this.Connection.ExecuteDataReader(this._SelectCommand + string.Format(" AND SITUACAO = 1 AND IDPARCEIRO = {0}", idParceiro));
           
            try
            {
                while (dr.Read())
                {                    
                    AtmCartaoModel model = new AtmCartaoModel();
                    model.Load(dr);
                    ret.Add(model);                    
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Returns true as soon as one row matches both the rounded id and the text
        /// QuoteInject.ToQuote produces for the password. The using block disposes the reader
        /// before false is returned.
        /// </summary>
        public bool CheckPassword(decimal numeroInterno, string password)
        {
            Connection.Open();

            using (IDataReader dr = this.Connection.ExecuteDataReader(this._SelectCommand + string.Format(" AND ATMCARTAO_ID = {0} AND SENHA = {1}", Convert.ToInt64(numeroInterno), QuoteInject.ToQuote(password))))
            {
                if (dr.Read())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// With no Open call of its own, this depends on the connection already being open, as
        /// UnitOfWork leaves it after construction.
        /// </summary>
        public void SetPassword(decimal numeroInterno, string password)
        {
            StringBuilder sUpdateCommand = new StringBuilder();

            sUpdateCommand.Append("UPDATE ATMCARTAO SET ");
            sUpdateCommand.AppendFormat("SENHA = {0} ", QuoteInject.ToQuote(password));
            sUpdateCommand.AppendFormat("WHERE ATMCARTAO_ID = {0}", Convert.ToInt64(numeroInterno));

            this.Connection.ExecuteUpdate(sUpdateCommand.ToString());
        }

        public void SetToken(decimal numeroInterno, string token_Numero, DateTime token_DataVal)
        {
            StringBuilder sUpdateCommand = new StringBuilder();

            sUpdateCommand.Append("UPDATE ATMCARTAO SET ");
            sUpdateCommand.AppendFormat("TOKEN_NUMERO = {0}, ", QuoteInject.ToQuote(token_Numero));
            // Oracle connections get TO_DATE with an explicit mask, and any other connection gets
            // a CAST to DATETIME. Both receive the same text, whose 24-hour HH lines up with HH24
            // in the Oracle mask.
            if (this.Connection is Data.Connections.OracleServerConnection)
                sUpdateCommand.AppendFormat("TOKEN_DATAVAL = TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS') ", token_DataVal.ToString("yyyy-MM-dd HH:mm:ss"));
            else
                sUpdateCommand.AppendFormat("TOKEN_DATAVAL = CAST('{0}' AS DATETIME) ", token_DataVal.ToString("yyyy-MM-dd HH:mm:ss"));
            sUpdateCommand.AppendFormat("WHERE ATMCARTAO_ID = {0}", Convert.ToInt64(numeroInterno));

            this.Connection.ExecuteUpdate(sUpdateCommand.ToString());
        }
    }
}
