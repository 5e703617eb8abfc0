/*
 * Reads a partner's commission percentages for one transaction type from ATMCOMISSAO_CONFIG, and
 * writes commission records as a header row in ATMCOMISSAO and detail rows in ATMCOMISSAO_DET.
 * Insert does not generate the header key. The caller takes it from GetNewSequence and sets it on
 * the header model and on each detail model, so both Insert overloads write rows that share that
 * ATMCOMISSAO_ID. All SQL is built as literal text and handed to the injected IBaseConnection.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Data;
using System.Globalization;
using System.Text;

namespace ObroLor.Data.Repository
{
    public class AtmComissaoRepository : IAtmComissaoRepository
    {
        protected readonly IBaseConnection Connection;

        public AtmComissaoRepository(IBaseConnection connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Only the first matching row is returned, or null when the partner has no configuration
        /// for that type. For idParceiro 7 and tipoTransacao 2 the filter reads WHERE IDPARCEIRO =
        /// 7 AND TIPOTRANSACAO = 2. The using block disposes the reader on both paths.
        /// </summary>
        public AtmComissaoConfigModel GetAtmComissaoConfigParceiro(int idParceiro, int tipoTransacao)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("SELECT IDPARCEIRO, TIPOTRANSACAO, PERCDIN, PERCDEB, PERCCRED ");
            strSql.Append("FROM ATMCOMISSAO_CONFIG ");
            strSql.AppendFormat("WHERE IDPARCEIRO = {0} ", idParceiro);
            strSql.AppendFormat("AND TIPOTRANSACAO = {0} ", tipoTransacao);

            this.Connection.Open();

            using (IDataReader rd = this.Connection.ExecuteDataReader(strSql.ToString()))
            {
                if (rd.Read())
                {
                    var atmComissaoConfigModel = new AtmComissaoConfigModel();
                    atmComissaoConfigModel.Load(rd);
                    return atmComissaoConfigModel;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the next SEQ_ATMCOMISSAO value. This class never assigns AtmComissao_Id itself,
        /// so the value has to be set on the models before either Insert is called.
        /// </summary>
        public decimal GetNewSequence()
        {
            return this.Connection.NextSequence("SEQ_ATMCOMISSAO");
        }

        public void Insert(AtmComissaoModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO ATMCOMISSAO (ATMCOMISSAO_ID, ATMCAIXA_ID, ATM_ID, IDPARCEIRO, VALOR, ATMSANGRIA_ID) VALUES (");
            // The casts to int drop any fractional part of the id values before they go into the
            // SQL text.
            strSql.AppendFormat("{0}, ", (int)model.AtmComissao_Id);
            strSql.AppendFormat("{0}, ", (int)model.AtmCaixa_Id);
            strSql.AppendFormat("{0}, ", model.Atm_Id);
            strSql.AppendFormat("{0}, ", model.IdParceiro);
            // Invariant culture keeps a dot as the decimal separator, so 1234.5 stays 1234.5.
            // Under a comma culture it would become 1234,5, which the VALUES list would read as
            // two separate values.
            strSql.AppendFormat("{0}, ", model.Valor.ToString(CultureInfo.InvariantCulture));
            // A null AtmSangria_Id is written as the bare keyword NULL; otherwise the value is
            // written unquoted.
            strSql.AppendFormat("{0}) ", model.AtmSangria_Id.HasValue ? model.AtmSangria_Id.Value.ToString() : "NULL");
            this.Connection.ExecuteInsert(strSql.ToString());
        }

        /// <summary>
        /// Each detail row carries amount, percentage and commission for cash, debit and credit;
        /// all decimals are written with a dot, whatever the culture, as in the header insert.
        /// </summary>
        public void Insert(AtmComissaoDetModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO ATMCOMISSAO_DET (ATMCOMISSAO_ID, TIPOTRANSACAO, VALDIN, PERCDIN, VALCOMISSAODIN, VALDEB, PERCDEB, VALCOMISSAODEB, VALCRED, PERCCRED, VALCOMISSAOCRED) VALUES (");
            // Links the detail to its header through the same AtmComissao_Id value, cast to int as
            // in the header insert.
            strSql.AppendFormat("{0}, ", (int)model.AtmComissao_Id);
            strSql.AppendFormat("{0}, ", model.TipoTransacao);
            strSql.AppendFormat("{0}, ", model.ValDin.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.PercDin.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.ValComissaoDin.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.ValDeb.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.PercDeb.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.ValComissaoDeb.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.ValCred.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}, ", model.PercCred.ToString(CultureInfo.InvariantCulture));
            strSql.AppendFormat("{0}) ", model.ValComissaoCred.ToString(CultureInfo.InvariantCulture));
            this.Connection.ExecuteInsert(strSql.ToString());
        }
    }
}
