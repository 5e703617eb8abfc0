/*
 * Reads ATM rows by id, by serial or by both, reads the LOGIN and SENHA tied to an ATM, and
 * maintains the BOBINA columns of an ATM. Each finder appends its filter to a fixed SELECT, opens
 * the connection and maps the first row into a model, returning null when nothing matches.
 * Separate updates change the BOBINA columns: UpdateImpressao stores the counter,
 * UpdateAlertaBobina1 and UpdateAlertaBobinaFim raise the two alert flags, UpdateTokenBobina
 * stores a token and lowers both flags, and UpdateTrocaBobina clears token, flags and counter
 * together. The update methods call ExecuteUpdate without calling Open here.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;
using System.Data;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmRepository : IAtmRepository
    {
        protected readonly IBaseConnection Connection;
        /// <summary>
        /// Ends with WHERE 1 = 1 so each finder can append its conditions as " AND ..." without
        /// checking whether a WHERE already exists.
        /// </summary>
        private readonly string _SelectCommand = @"SELECT ATM_ID, NOME, IDPAIS, UF, IDMUNICIPIO, LOGRADOURO, NUMERO, BAIRRO, COMPLEMENTO, CEP, LAT, LNG, SERIAL, IDPARCEIRO, IDUSUARIO, "
                                               + "RECDIN, RECDEB, RECCRED, RECPIX, VALMINSANGRIA, VALMAXSANGRIA, SITUACAO, RECDINCEL, RECDEBCEL, RECCREDCEL, TIPODISP, INTEGRADORTEF, "
                                               + "POSTELASEMPRELIGADA, POSRECIBOCLIENTE, USUARIOAUT_ID, TEMPO_SESSAO, TAMANHO_BOBINA, CONT_BOBINA, SUPORTE_CELULAR, SUPORTE_EMAIL, TOKEN_BOBINA, PERC_ALERTA_BOBINA "
                                               + "FROM ATM WHERE 1 = 1";

        /// <summary>
        /// Joins the ATM to the RECPARCEIROUSUARIOSENHA row matching both its IDPARCEIRO and its
        /// IDUSUARIO, and to USUARIO for LOGIN. Only rows with RUS.SITUACAO = 1 qualify, and
        /// callers append further conditions with AND.
        /// </summary>
        private readonly string _SelectCommandCnxBil = @"SELECT ATM.ATM_ID, US.LOGIN, RUS.SENHA FROM ATM "
                                                     + "INNER JOIN RECPARCEIROUSUARIOSENHA RUS ON ATM.IDPARCEIRO = RUS.IDPARCEIRO AND ATM.IDUSUARIO = RUS.IDUSUARIO "
                                                     + "INNER JOIN USUARIO US ON ATM.IDUSUARIO = US.IDUSUARIO "
                                                     + "WHERE RUS.SITUACAO = 1";

        public AtmRepository(IBaseConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Returns null when no ATM has that id. For atm_Id 15 the query ends in AND ATM_ID = 15.
        /// </summary>
        public AtmModel Find(int atm_Id)
        {
            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(this._SelectCommand + $" AND ATM_ID = {atm_Id} "))
            {
                if (rd.Read())
                {
                    var atmModel = new AtmModel();
                    atmModel.Load(rd);
                    return atmModel;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Matches only when the id and the serial belong to the same row. A null serial is turned
        /// into an empty string before QuoteInject.ToQuote is called.
        /// </summary>
        public AtmModel Find(int atm_Id, string serial)
        {
            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(this._SelectCommand + $" AND ATM_ID = {atm_Id} AND SERIAL = {QuoteInject.ToQuote(serial ?? string.Empty)}"))
            {
                if (rd.Read())
                {
                    var atmModel = new AtmModel();
                    atmModel.Load(rd);
                    return atmModel;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Only the first row returned is mapped, so if several ATMs share a serial the rest are
        /// ignored. Null is returned when none matches.
        /// </summary>
        public AtmModel Find(string serial)
        {
            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(this._SelectCommand + " AND SERIAL = " + QuoteInject.ToQuote(serial ?? string.Empty)))
            {
                if (rd.Read())
                {
                    var atmModel = new AtmModel();
                    atmModel.Load(rd);
                    return atmModel;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns null when no row passes the joins and the SITUACAO filter, even if the ATM
        /// itself exists.
        /// </summary>
        public AtmCnxAPIBilhetagemModel GetCnxBilhetagem(int atm_Id)
        {
            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(this._SelectCommandCnxBil + $" AND ATM.ATM_ID = {atm_Id}"))
            {
                if (rd.Read())
                {
                    var atmCnxBilhetagemModel = new AtmCnxAPIBilhetagemModel();
                    atmCnxBilhetagemModel.Load(rd);
                    return atmCnxBilhetagemModel;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Overwrites CONT_BOBINA with the value given rather than adding to it, so the caller
        /// passes the new total.
        /// </summary>
        public void UpdateImpressao(int atm_Id, int contBobina)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE ATM SET ");
            strSql.AppendFormat("CONT_BOBINA = {0} ", contBobina);
            strSql.AppendFormat("WHERE ATM_ID = {0}", atm_Id);

            this.Connection.ExecuteUpdate(strSql.ToString());
        }

        /// <summary>
        /// Storing a new token also sets both alert flags back to 0 in the same statement.
        /// </summary>
        public void UpdateTokenBobina(int atm_Id, string token)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE ATM SET ");
            strSql.Append("ALERTA_BOBINA_1 = 0, ALERTA_BOBINA_FIM = 0, ");
            strSql.AppendFormat("TOKEN_BOBINA = {0} ", QuoteInject.ToQuote(token));
            strSql.AppendFormat("WHERE ATM_ID = {0}", atm_Id);

            this.Connection.ExecuteUpdate(strSql.ToString());
        }

        /// <summary>
        /// Reads only the BOBINA columns plus id and name. It is the only query here that includes
        /// SENHA_TROCA_BOBINA, ALERTA_BOBINA_1 and ALERTA_BOBINA_FIM, and it returns null when the
        /// id is unknown.
        /// </summary>
        public AtmModel GetAtmConfiguracoesBobina(int atm_Id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ATM_ID, NOME, TAMANHO_BOBINA, CONT_BOBINA, SUPORTE_CELULAR, SUPORTE_EMAIL, TOKEN_BOBINA, PERC_ALERTA_BOBINA, SENHA_TROCA_BOBINA, ALERTA_BOBINA_1, ALERTA_BOBINA_FIM ");
            strSql.Append(" FROM ATM");
            strSql.AppendFormat(" WHERE ATM_ID = {0}", atm_Id);

            this.Connection.Open();

            using (IDataReader rd = Connection.ExecuteDataReader(strSql.ToString()))
            {
                if (rd.Read())
                {
                    AtmModel atmModel = new AtmModel();
                    atmModel.Load(rd);
                    return atmModel;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets only the first alert flag. Within this class, only UpdateTokenBobina or
        /// UpdateTrocaBobina set it back to 0.
        /// </summary>
        public void UpdateAlertaBobina1(int atm_Id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE ATM SET ");
            strSql.Append("ALERTA_BOBINA_1 = 1 ");
            strSql.AppendFormat("WHERE ATM_ID = {0}", atm_Id);

            this.Connection.ExecuteUpdate(strSql.ToString());
        }

        /// <summary>
        /// Sets the final alert flag on its own, without touching ALERTA_BOBINA_1.
        /// </summary>
        public void UpdateAlertaBobinaFim(int atm_Id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE ATM SET ");
            strSql.Append("ALERTA_BOBINA_FIM = 1 ");
            strSql.AppendFormat("WHERE ATM_ID = {0}", atm_Id);

            this.Connection.ExecuteUpdate(strSql.ToString());
        }

        /// <summary>
        /// Resets all BOBINA state in one statement: the token becomes NULL, and both flags and the
        /// counter become 0.
        /// </summary>
        public void UpdateTrocaBobina(int atm_Id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE ATM SET ");
            strSql.Append("TOKEN_BOBINA = NULL, ALERTA_BOBINA_1 = 0, ALERTA_BOBINA_FIM = 0, CONT_BOBINA = 0 ");
            strSql.AppendFormat("WHERE ATM_ID = {0}", atm_Id);

            this.Connection.ExecuteUpdate(strSql.ToString());
        }
    }
}
