/*
 * Binds twelve columns through BaseColumn. USUARIO_ID is decimal and ATIVO, TERMO and BLOQUEADO
 * are bool, unlike PosUsuarioModel, which uses int for its id and Int32 for ATIVO.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class UsuarioModel : BaseModel
    {
        [BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        [BaseColumn("NOME")]
        public String Nome { get; set; }
        [BaseColumn("CPF")]
        public String CPF { get; set; }
        /// <summary>
        /// Nullable, so a missing DATA_NASCIMENTO is kept as null rather than as a default date.
        /// </summary>
        [BaseColumn("DATA_NASCIMENTO")]
        public DateTime? DataNascimento { get; set; }
        /// <summary>
        /// Nullable&lt;Boolean&gt;, so SEXO has three states: true, false and no value.
        /// </summary>
        [BaseColumn("SEXO")]
        public Nullable<Boolean> Sexo { get; set; }
        [BaseColumn("EMAIL")]
        public String Email { get; set; }
        [BaseColumn("CELULAR")]
        public String Celular { get; set; }
        [BaseColumn("SENHA")]
        public String Senha { get; set; }
        [BaseColumn("TOKEN")]
        public String Token { get; set; }
        [BaseColumn("ATIVO")]
        public Boolean Ativo { get; set; }
        [BaseColumn("TERMO")]
        public Boolean Termo { get; set; }
        [BaseColumn("BLOQUEADO")]
        public Boolean Bloqueado { get; set; }
    }
}
