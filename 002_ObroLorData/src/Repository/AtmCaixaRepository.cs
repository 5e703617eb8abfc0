/*
 * Looks up the caixa still open for one ATM. It joins the per-ATM caixa rows to their parent caixa
 * and maps the first match into an AtmCaixaModel.
 */
using ObroLor.Utils;

using System.Data;

namespace ObroLor.Data.Repository
{
    public class AtmCaixaRepository : ObroLor.Data.Contracts.IAtmCaixaRepository
    {
        protected readonly Utils.Contracts.IBaseConnection Connection;

        /// <summary>
        /// The WHERE 1 = 1 tail lets each filter be appended as a plain AND clause.
        /// </summary>
        private readonly string _SelectCommand = @"SELECT ACA.ATMCAIXA_ID, ACA.ATM_ID, AC.DATA, ACA.DATAABERTURA, ACA.DATAENCERRAMENTO, ACA.VALDIN, ACA.VALDEB, ACA.VALCRED 
                                                   FROM ATMCAIXA_ATM ACA 
                                                   INNER JOIN ATMCAIXA AC ON ACA.ATMCAIXA_ID = AC.ATMCAIXA_ID 
                                                   WHERE 1 = 1";

        public AtmCaixaRepository(Utils.Contracts.IBaseConnection connection)
        {
            this.Connection = connection;
        }

        public Models.AtmCaixaModel FindCurrent(int atm_id)
        {
            Connection.Open();

            // A row counts as current while DATAENCERRAMENTO is NULL. There is no ORDER BY, so if
            // several rows are open the database decides which one is read first. When none is
            // open the method returns null.
            using (IDataReader dr = this.Connection.ExecuteDataReader(this._SelectCommand + " AND ACA.ATM_ID = " + atm_id.ToString() + " AND ACA.DATAENCERRAMENTO IS NULL"))
            {
                if (dr.Read())
                {
                    Models.AtmCaixaModel ret = new Models.AtmCaixaModel();
                    ret.Load(dr);

                    return ret;
                }

                return null;
            }
        }
    }
}
