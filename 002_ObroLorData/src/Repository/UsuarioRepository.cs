/*
 * Reads and writes RECAPP_USUARIO rows through an injected IBaseConnection, building SQL strings
 * from _SelectCommand plus AND filters for lookups and from the model's fields for writes. Lookups
 * load only the first matching row into a new UsuarioModel and return it unloaded, not null, when
 * none match. Insert and UpdateToken set model.Token through GenerateNewToken before writing, and
 * birth dates are rendered differently when the connection is an OracleServerConnection. Password
 * values pass through ToMD5 before being stored or compared.
 */
namespace ObroLor.Data.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Security.Cryptography;
    using System.Text;
    using ObroLor.Data.Connections;
    using ObroLor.Data.Contracts;
    using ObroLor.Data.Models;
    using ObroLor.Utils;
    using ObroLor.Utils.Contracts;

    public class UsuarioRepository : IUsuarioRepository
    {
        protected readonly IBaseConnection Connection;
        /// <summary>
        /// WHERE 1 = 1 lets each lookup append " AND ..." filters without checking whether a
        /// condition already exists.
        /// </summary>
        private readonly string _SelectCommand = "SELECT USUARIO_ID, NOME, CPF, DATA_NASCIMENTO, SEXO, EMAIL, CELULAR, SENHA, TOKEN, ATIVO, TERMO, BLOQUEADO FROM RECAPP_USUARIO WHERE 1 = 1";

        public UsuarioRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Get, Find

        /// <summary>
        /// Returns a default UsuarioModel when no USUARIO_ID matches.
        /// </summary>
        public UsuarioModel Find(decimal id)
        {
            var usuario = new UsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND USUARIO_ID = " + id.ToString()))
                if (reader.Read()) usuario.Load(reader);
            return usuario;
        }

        /// <summary>
        /// An empty table yields an empty list, not null.
        /// </summary>
        public ICollection<UsuarioModel> Get()
        {
            var Usuarios = new List<UsuarioModel>();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand))
                while (reader.Read())
                {
                    UsuarioModel item = new UsuarioModel();
                    item.Load(reader);
                    Usuarios.Add(item);
                }
            return Usuarios;
        }

        /// <summary>
        /// Returns the raw next RECAPP_USUARIO_ID value; Insert writes UsuarioId as given, so this
        /// must be assigned to the model first.
        /// </summary>
        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECAPP_USUARIO_ID");
        }

        /// <summary>
        /// Matches regardless of ATIVO; a null cpf becomes an empty string, so the query still
        /// runs.
        /// </summary>
        public UsuarioModel ExistCpf(string cpf)
        {
            var model = new UsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND CPF = " + (cpf ?? string.Empty).ToQuote()))
                if (reader.Read()) model.Load(reader);
            return model;
        }

        /// <summary>
        /// Like ExistCpf, a null celular becomes an empty string and ATIVO is not checked.
        /// </summary>
        public UsuarioModel ExistCelular(string celular)
        {
            var model = new UsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND CELULAR = " + (celular ?? string.Empty).ToQuote()))
                if (reader.Read()) model.Load(reader);
            return model;
        }

        /// <summary>
        /// Lower-cases the argument to match the lower-cased EMAIL that Insert and Update store; a
        /// null email throws NullReferenceException at ToLower, unlike ExistCpf and ExistCelular.
        /// </summary>
        public UsuarioModel ExistEmail(string email)
        {
            var model = new UsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND EMAIL = " + email.ToLower().ToQuote()))
                if (reader.Read()) model.Load(reader);
            return model;
        }

        /// <summary>
        /// Requires ATIVO = 1 and matches CPF plus the ToMD5 of senha; BLOQUEADO is loaded but not
        /// filtered on, so rows with any BLOQUEADO value still match.
        /// </summary>
        public UsuarioModel CheckPassword(string login, string senha)
        {
            var model = new UsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND ATIVO = 1 AND CPF = " + login.ToQuote() + " AND SENHA = " + senha.ToMD5().ToQuote()))
                if (reader.Read()) model.Load(reader);
            return model;
        }

        #endregion

        #region Insert, Update

        /// <summary>
        /// UsuarioId must already be assigned; SENHA is the ToMD5 of model.Senha, and BLOQUEADO is
        /// always written as 0.
        /// </summary>
        public void Insert(UsuarioModel model)
        {
            GenerateNewToken(model);
            StringBuilder commands = new StringBuilder();
            commands.Append("INSERT INTO RECAPP_USUARIO (USUARIO_ID, NOME, CPF, DATA_NASCIMENTO, SEXO, EMAIL, CELULAR, SENHA, TOKEN, ATIVO, TERMO, BLOQUEADO) VALUES (");
            commands.AppendFormat("{0}, ", model.UsuarioId);
            commands.AppendFormat("{0}, ", model.Nome.ToUpper().ToQuote());
            commands.AppendFormat("{0}, ", model.CPF.ToQuote());
            // Oracle receives TO_DATE over a yyyy-MM-dd string, while any other connection gets
            // the same string quoted, leaving conversion to the server; a missing DataNascimento
            // writes SQL NULL.
            if (Connection is OracleServerConnection)
                commands.AppendFormat("{0}, ", model.DataNascimento.HasValue ? "TO_DATE('" + model.DataNascimento.Value.ToString("yyyy-MM-dd") + "', 'YYYY-MM-DD')" : "NULL");
            else
                commands.AppendFormat("{0}, ", model.DataNascimento.HasValue ? model.DataNascimento.Value.ToString("yyyy-MM-dd").ToQuote() : "NULL");
            // Sexo is written unquoted as its Convert.ToInt16 value only when it has a value,
            // otherwise as NULL.
            commands.AppendFormat("{0}, ", model.Sexo.HasValue ? Convert.ToInt16(model.Sexo).ToString() : "NULL");
            commands.AppendFormat("{0}, ", model.Email.ToLower().ToQuote());
            commands.AppendFormat("{0}, ", model.Celular.ToQuote());
            commands.AppendFormat("{0}, ", model.Senha.ToMD5().ToQuote());
            commands.AppendFormat("{0}, ", model.Token.ToQuote());
            commands.AppendFormat("{0}, ", Convert.ToInt16(model.Ativo));
            commands.AppendFormat("{0}, 0) ", Convert.ToInt16(model.Termo));
            Connection.ExecuteInsert(commands.ToString());
        }

        /// <summary>
        /// Changes NOME, DATA_NASCIMENTO, SEXO, EMAIL and CELULAR for the given USUARIO_ID with the
        /// same formatting as Insert; CPF, SENHA, TOKEN, ATIVO, TERMO and BLOQUEADO keep their
        /// stored values.
        /// </summary>
        public void Update(UsuarioModel model)
        {
            StringBuilder commands = new StringBuilder();
            commands.Append("UPDATE RECAPP_USUARIO SET ");
            commands.AppendFormat("NOME = {0}, ", model.Nome.ToUpper().ToQuote());
            if (Connection is OracleServerConnection)
                commands.AppendFormat("DATA_NASCIMENTO = {0}, ", model.DataNascimento.HasValue ? "TO_DATE('" + model.DataNascimento.Value.ToString("yyyy-MM-dd") + "', 'YYYY-MM-DD')" : "NULL");
            else
                commands.AppendFormat("DATA_NASCIMENTO = {0}, ", model.DataNascimento.HasValue ? model.DataNascimento.Value.ToString("yyyy-MM-dd").ToQuote() : "NULL");
            commands.AppendFormat("SEXO = {0}, ", model.Sexo.HasValue ? Convert.ToInt16(model.Sexo).ToString() : "NULL");
            commands.AppendFormat("EMAIL = {0}, ", model.Email.ToLower().ToQuote());
            commands.AppendFormat("CELULAR = {0} ", model.Celular.ToQuote());
            commands.AppendFormat("WHERE USUARIO_ID = {0}", model.UsuarioId);
            Connection.ExecuteUpdate(commands.ToString());
        }

        /// <summary>
        /// Keyed by CPF, so every row with that CPF receives the new hash.
        /// </summary>
        public void UpdatePassword(UsuarioModel model)
        {
            StringBuilder commands = new StringBuilder();
            commands.Append(" UPDATE RECAPP_USUARIO SET");
            commands.AppendFormat(" SENHA = {0}", model.Senha.ToMD5().ToQuote());
            commands.AppendFormat(" WHERE CPF = {0}", model.CPF.ToQuote());
            Connection.ExecuteUpdate(commands.ToString());
        }

        /// <summary>
        /// After the call, model.Token holds the value just written for that CPF.
        /// </summary>
        public void UpdateToken(UsuarioModel model)
        {
            GenerateNewToken(model);
            StringBuilder commands = new StringBuilder();
            commands.Append(" UPDATE RECAPP_USUARIO SET");
            commands.AppendFormat(" TOKEN = {0}", model.Token.ToQuote());
            commands.AppendFormat(" WHERE CPF = {0}", model.CPF.ToQuote());
            Connection.ExecuteUpdate(commands.ToString());
        }

        /// <summary>
        /// Only sets ATIVO to 1; nothing in this class sets it back to 0.
        /// </summary>
        public void UpdateActive(UsuarioModel model)
        {
            StringBuilder commands = new StringBuilder();
            commands.AppendFormat(" UPDATE RECAPP_USUARIO SET ATIVO = 1 WHERE CPF = {0}", model.CPF.ToQuote());
            Connection.ExecuteUpdate(commands.ToString());
        }

        #endregion

        /// <summary>
        /// If the celularTeste app setting is non-empty and equals model.Celular, the token is
        /// copied from the tokenTeste setting, which is null when that key is absent; otherwise a
        /// six-digit random value is drawn.
        /// </summary>
        private void GenerateNewToken(UsuarioModel model)
        {
            string celularTeste = ConfigurationManager.AppSettings["celularTeste"];
            if (!string.IsNullOrEmpty(celularTeste) && model.Celular == celularTeste)
                model.Token = ConfigurationManager.AppSettings["tokenTeste"];
            else
            {
                using (var random = RandomNumberGenerator.Create())
                {
                    byte[] bytes = new byte[4];
                    random.GetBytes(bytes);
                    // n % 899999 spans 0 to 899998, so adding 100000 keeps every token between
                    // 100000 and 999998; for example n = 1000000 gives 100001 + 100000 = 200001.
                    model.Token = (100000 + BitConverter.ToUInt32(bytes, 0) % 899999).ToString();
                }
            }
        }
    }
}
