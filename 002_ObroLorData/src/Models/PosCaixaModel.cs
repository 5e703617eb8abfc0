/*
 * Binds seven columns through BaseColumn: four decimal ids, two dates and an integer.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class PosCaixaModel : BaseModel
    {
        [BaseColumn("CAIXA_ID")]
        public Decimal CaixaId { get; set; }
        [BaseColumn("AGENTE_ID")]
        public Decimal AgenteId { get; set; }
        [BaseColumn("USUARIO_ID")]
        public Decimal UsuarioId { get; set; }
        [BaseColumn("POS_ID")]
        public Decimal PosId { get; set; }
        [BaseColumn("DATAABERTURA")]
        public DateTime DataAbertura { get; set; }
        /// <summary>
        /// Nullable, unlike DATAABERTURA, so a record can carry no DATAFCH value.
        /// </summary>
        [BaseColumn("DATAFCH")]
        public DateTime? DataFch { get; set; }
        /// <summary>
        /// A plain Int32, not a bool.
        /// </summary>
        [BaseColumn("FCHAUT")]
        public Int32 FchAut { get; set; }
    }
}
