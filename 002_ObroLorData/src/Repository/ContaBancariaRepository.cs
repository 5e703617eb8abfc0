/*
 * Maintains RECAPP_CONTA_BANCARIA rows that belong to a USUARIO_ID: lookup by id, listing a user's
 * rows, insert, update and a delete that only sets EXCLUIDO = 1. Get returns only rows with
 * EXCLUIDO = 0, while Find has no such filter, so a deleted row disappears from listings but can
 * still be read by id. Insert writes the id it is given, taken from GetNewSequence. Insert and
 * Update treat CPF_CNPJ and NOME the same way, so stored values stay in one form.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;

namespace ObroLor.Data.Repository
{
    public class ContaBancariaRepository : IContaBancariaRepository
    {
        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT CONTA_BANCARIA_ID, USUARIO_ID, BANCO_ID, AGENCIA, CONTA, CONTA_DIGITO, CPF_CNPJ, NOME, EXCLUIDO FROM RECAPP_CONTA_BANCARIA WHERE 1 = 1";

        public ContaBancariaRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Returns an unloaded model rather than null when nothing matches, and returns rows marked
        /// EXCLUIDO as well.
        /// </summary>
        public ContaBancariaModel Find(decimal id)
        {
            ContaBancariaModel model = new ContaBancariaModel();

            Connection.Open();
            using (IDataReader reader = Connection.ExecuteDataReader(_SelectCommand + " AND CONTA_BANCARIA_ID = " + id.ToString()))
            {
                if (reader.Read()) model.Load(reader);
            }

            return model;
        }

        /// <summary>
        /// Returns the user's rows with EXCLUIDO = 0, or an empty list; the finally block disposes
        /// the reader even if Load throws.
        /// </summary>
        public ICollection<ContaBancariaModel> Get(decimal usuarioId)
        {
            List<ContaBancariaModel> models = new List<ContaBancariaModel>();

            Connection.Open();
            IDataReader dataReader = Connection.ExecuteDataReader(_SelectCommand + " AND EXCLUIDO = 0 AND USUARIO_ID = " + usuarioId.ToString());
            try
            {
                while (dataReader.Read())
                {
                    var model = new ContaBancariaModel();
                    model.Load(dataReader);
                    models.Add(model);
                }
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Dispose();
            }

            return models;
        }

        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_CONTA_BANCARIA_ID");
        }

        /// <summary>
        /// EXCLUIDO is not in the column list, so the new row's value comes from the table; Get
        /// lists the row only when that value is 0.
        /// </summary>
        public void Insert(ContaBancariaModel model)
        {
            StringBuilder command = new StringBuilder();

            command.Append("INSERT INTO RECAPP_CONTA_BANCARIA (CONTA_BANCARIA_ID, USUARIO_ID, BANCO_ID, AGENCIA, CONTA, CONTA_DIGITO, CPF_CNPJ, NOME) VALUES (");
            command.AppendFormat("{0}, ", model.ContaBancariaId);
            command.AppendFormat("{0}, ", model.UsuarioId);
            command.AppendFormat("{0}, ", model.BancoId);
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Agencia));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Conta));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ContaDigito));
            // CPF_CNPJ passes through OnlyNumberInject.ToOnlyNumber before quoting, as in Update,
            // so inserted and updated rows store it the same way.
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(OnlyNumberInject.ToOnlyNumber(model.CpfCnpj)));
            // ToUpper on a null Nome throws NullReferenceException before any SQL is sent, so
            // callers must supply a name.
            command.AppendFormat("{0}) ", QuoteInject.ToQuote(model.Nome.ToUpper()));

            Connection.ExecuteInsert(command.ToString());
        }

        /// <summary>
        /// Rewrites every editable column but leaves USUARIO_ID and EXCLUIDO alone, so an update
        /// never moves the row to another user or restores a deleted one.
        /// </summary>
        public void Update(ContaBancariaModel model)
        {
            StringBuilder command = new StringBuilder();

            command.Append("UPDATE RECAPP_CONTA_BANCARIA SET ");
            command.AppendFormat("BANCO_ID = {0}, ", model.BancoId);
            command.AppendFormat("AGENCIA = {0}, ", QuoteInject.ToQuote(model.Agencia));
            command.AppendFormat("CONTA = {0}, ", QuoteInject.ToQuote(model.Conta));
            command.AppendFormat("CONTA_DIGITO = {0}, ", QuoteInject.ToQuote(model.ContaDigito));
            command.AppendFormat("CPF_CNPJ = {0}, ", QuoteInject.ToQuote(OnlyNumberInject.ToOnlyNumber(model.CpfCnpj)));
            command.AppendFormat("NOME = {0} ", QuoteInject.ToQuote(model.Nome.ToUpper()));
            command.AppendFormat("WHERE CONTA_BANCARIA_ID = {0}", model.ContaBancariaId);

            Connection.ExecuteUpdate(command.ToString());
        }

        /// <summary>
        /// Only model.ContaBancariaId is used. The row is kept with EXCLUIDO = 1, which hides it
        /// from Get but not from Find.
        /// </summary>
        public void Delete(ContaBancariaModel model)
        {
            StringBuilder command = new StringBuilder();

            command.AppendFormat("UPDATE RECAPP_CONTA_BANCARIA SET EXCLUIDO = 1 WHERE CONTA_BANCARIA_ID = {0}", model.ContaBancariaId);

            Connection.ExecuteUpdate(command.ToString());
        }
    }
}
