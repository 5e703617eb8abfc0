/*
 * Binds nine columns through BaseColumn. USUARIO_ID and AGENTE_ID are int, and ATIVO is Int32
 * rather than bool.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class PosUsuarioModel : BaseModel
    {
        [BaseColumn("USUARIO_ID")]
        public int UsuarioId { get; set; }
        [BaseColumn("NOME")]
        public String Nome { get; set; }
        [BaseColumn("CPFCNPJ")]
        public String CPFCNPJ { get; set; }
        [BaseColumn("EMAIL")]
        public String Email { get; set; }
        [BaseColumn("CELULAR")]
        public String Celular { get; set; }
        /// <summary>
        /// SENHA and TOKEN are plain string properties, and nothing in this class transforms them.
        /// </summary>
        [BaseColumn("SENHA")]
        public String Senha { get; set; }
        [BaseColumn("TOKEN")]
        public String Token { get; set; }
        [BaseColumn("ATIVO")]
        public Int32 Ativo { get; set; }
        [BaseColumn("AGENTE_ID")]
        public int AgenteId { get; set; }
    }
}
