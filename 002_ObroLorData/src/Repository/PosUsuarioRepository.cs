/*
 * Reads and writes RECPOS_USUARIO rows through an injected IBaseConnection by building SQL text
 * and handing it to ExecuteDataReader, ExecuteInsert, ExecuteUpdate or ExecuteDelete. Every lookup
 * starts from _SelectCommand and appends AND filters, loads at most the first row, and returns a
 * PosUsuarioModel that stays unloaded, not null, when nothing matches. Inserir and AlterarToken
 * first fill model.Token through GenerateNewToken, so the token written is also left on the
 * caller's model. Password values pass through ToMD5 before being stored or compared.
 */
namespace ObroLor.Data.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Security.Cryptography;
    using System.Text;
    using ObroLor.Data.Contracts;
    using ObroLor.Data.Models;
    using ObroLor.Utils;
    using ObroLor.Utils.Contracts;

    public class PosUsuarioRepository : IPosUsuarioRepository
    {
        /// <summary>
        /// Shared by every method; the repository disposes only the readers it gets back, never the
        /// connection itself.
        /// </summary>
        protected readonly IBaseConnection Connection;

        public PosUsuarioRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #region Get, Find

        /// <summary>
        /// Appends the id to the base filter; when no row matches, the freshly constructed model
        /// with default values is returned, so callers must inspect its fields instead of testing
        /// for null.
        /// </summary>
        public PosUsuarioModel Find(decimal id)
        {
            var usuario = new PosUsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND USUARIO_ID = " + id.ToString()))
                if (reader.Read()) usuario.Load(reader);
            return usuario;
        }

        /// <summary>
        /// Creates one model per row in reader order; an empty table yields an empty list, not
        /// null.
        /// </summary>
        public ICollection<PosUsuarioModel> Get()
        {
            var Usuarios = new List<PosUsuarioModel>();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand))
                while (reader.Read())
                {
                    PosUsuarioModel item = new PosUsuarioModel();
                    item.Load(reader);
                    Usuarios.Add(item);
                }
            return Usuarios;
        }

        /// <summary>
        /// Matches only active users (ATIVO = 1) by CPFCNPJ and by the ToMD5 of senha, so the
        /// comparison is done on hashes inside SQL; builds the same query as CheckPassword(string,
        /// string).
        /// </summary>
        public PosUsuarioModel Autenticar(string cpfcnpj, string senha)
        {
            var usuario = new PosUsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND ATIVO = 1 AND CPFCNPJ = " + cpfcnpj.ToQuote() + " AND SENHA = " + senha.ToMD5().ToQuote()))
                if (reader.Read()) usuario.Load(reader);
            return usuario;
        }

        #endregion

        #region Insert, Update, Delete

        /// <summary>
        /// UsuarioId must already be set, for example from GetNewSequence, because it is written as
        /// given; Nome is upper-cased and Email lower-cased before quoting.
        /// </summary>
        public void Inserir(PosUsuarioModel model)
        {
            GenerateNewToken(model);
            StringBuilder commands = new StringBuilder();
            commands.Append("INSERT INTO RECPOS_USUARIO (USUARIO_ID, NOME, CPFCNPJ, EMAIL, CELULAR, SENHA, TOKEN, ATIVO, AGENTE_ID) VALUES (");
            commands.AppendFormat("{0}, ", model.UsuarioId);
            commands.AppendFormat("{0}, ", model.Nome.ToUpper().ToQuote());
            commands.AppendFormat("{0}, ", model.CPFCNPJ.ToQuote());
            commands.AppendFormat("{0}, ", model.Email.ToLower().ToQuote());
            commands.AppendFormat("{0}, ", model.Celular.ToQuote());
            // SENHA receives the ToMD5 of CPFCNPJ, not of model.Senha, so Autenticar, which hashes
            // the supplied senha, matches a new user when that senha equals the CPFCNPJ.
            commands.AppendFormat("{0}, ", model.CPFCNPJ.ToMD5().ToQuote());
            commands.AppendFormat("{0}, ", model.Token.ToQuote());
            commands.AppendFormat("{0}, ", model.Ativo);
            commands.AppendFormat("{0}) ", model.AgenteId);
            Connection.ExecuteInsert(commands.ToString());
        }

        /// <summary>
        /// Changes only NOME, EMAIL, CELULAR and AGENTE_ID for the given USUARIO_ID; CPFCNPJ,
        /// SENHA, TOKEN and ATIVO keep their stored values.
        /// </summary>
        public void Alterar(PosUsuarioModel model)
        {
            StringBuilder commands = new StringBuilder();
            commands.Append("UPDATE RECPOS_USUARIO SET ");
            commands.AppendFormat("NOME = {0}, ", model.Nome.ToUpper().ToQuote());
            commands.AppendFormat("EMAIL = {0}, ", model.Email.ToLower().ToQuote());
            commands.AppendFormat("CELULAR = {0}, ", model.Celular.ToQuote());
            commands.AppendFormat("AGENTE_ID = {0} ", model.AgenteId);
            commands.AppendFormat("WHERE USUARIO_ID = {0}", model.UsuarioId);
            Connection.ExecuteUpdate(commands.ToString());
        }

        /// <summary>
        /// Reads only model.UsuarioId, so the other fields of the model may be empty.
        /// </summary>
        public void Deletar(PosUsuarioModel model)
        {
            StringBuilder commands = new StringBuilder();
            commands.AppendFormat("DELETE RECPOS_USUARIO WHERE USUARIO_ID = {0} ", model.UsuarioId);
            Connection.ExecuteDelete(commands.ToString());
        }

        #endregion

        public PosUsuarioModel CheckPassword(string login, string senha)
        {
            var usuario = new PosUsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND ATIVO = 1 AND CPFCNPJ = " + login.ToQuote() + " AND SENHA = " + senha.ToMD5().ToQuote()))
                if (reader.Read()) usuario.Load(reader);
            return usuario;
        }

        /// <summary>
        /// Same active-user and hashed-password check as the string overload, but keyed by
        /// USUARIO_ID.
        /// </summary>
        public PosUsuarioModel CheckPassword(decimal usuarioId, string senha)
        {
            var model = new PosUsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + $" AND ATIVO = 1 AND USUARIO_ID = {usuarioId} AND SENHA = {senha.ToMD5().ToQuote()}"))
                if (reader.Read()) model.Load(reader);

            return model;
        }

        /// <summary>
        /// Keyed by CPFCNPJ rather than USUARIO_ID, so every row sharing that CPFCNPJ gets the new
        /// hash; model.Senha must be set before the call.
        /// </summary>
        public void AlterarSenha(PosUsuarioModel model)
        {
            StringBuilder commands = new StringBuilder();
            commands.Append(" UPDATE RECPOS_USUARIO SET");
            commands.AppendFormat(" SENHA = {0}", model.Senha.ToMD5().ToQuote());
            commands.AppendFormat(" WHERE CPFCNPJ = {0}", model.CPFCNPJ.ToQuote());
            Connection.ExecuteUpdate(commands.ToString());
        }

        /// <summary>
        /// Generates a fresh token onto model.Token before writing, so after the call the model
        /// holds the value now stored for that CPFCNPJ.
        /// </summary>
        public void AlterarToken(PosUsuarioModel model)
        {
            GenerateNewToken(model);
            StringBuilder commands = new StringBuilder();
            commands.Append("UPDATE RECPOS_USUARIO SET ");
            commands.AppendFormat("TOKEN = {0} ", model.Token.ToQuote());
            commands.AppendFormat("WHERE CPFCNPJ = {0} ", model.CPFCNPJ.ToQuote());
            Connection.ExecuteUpdate(commands.ToString());
        }

        /// <summary>
        /// Draws four bytes from the cryptographic generator, reads them as an unsigned 32-bit n
        /// and stores 100000 + n % 899999, which always lies between 100000 and 999998 and so has
        /// six digits; for example n = 0 gives 100000, n = 899998 gives 999998 and n = 899999 wraps
        /// back to 100000.
        /// </summary>
        private void GenerateNewToken(PosUsuarioModel model)
        {
            using (var random = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                random.GetBytes(bytes);
                model.Token = (100000 + BitConverter.ToUInt32(bytes, 0) % 899999).ToString();
            }
        }

        /// <summary>
        /// Matches users whether active or not; a null argument is replaced by an empty string
        /// before quoting, and an unloaded model comes back when nothing matches.
        /// </summary>
        public PosUsuarioModel ExistCpfCnpj(string cpfcnpj)
        {
            var model = new PosUsuarioModel();
            using (var reader = Connection.ExecuteDataReader(_SelectCommand + " AND CPFCNPJ = " + (cpfcnpj ?? string.Empty).ToQuote()))
                if (reader.Read()) model.Load(reader);
            return model;
        }

        /// <summary>
        /// WHERE 1 = 1 lets every method append its filters as plain " AND ..." clauses.
        /// </summary>
        private readonly string _SelectCommand = "SELECT USUARIO_ID, NOME, CPFCNPJ, EMAIL, CELULAR, SENHA, TOKEN, ATIVO, AGENTE_ID FROM RECPOS_USUARIO WHERE 1 = 1";

        /// <summary>
        /// Narrows the next RECPOS_USUARIO_ID sequence value with Convert.ToInt32, which throws
        /// OverflowException for values above Int32.MaxValue.
        /// </summary>
        public int GetNewSequence()
        {
            return Convert.ToInt32(this.Connection.NextSequence("RECPOS_USUARIO_ID"));
        }

    }
}
