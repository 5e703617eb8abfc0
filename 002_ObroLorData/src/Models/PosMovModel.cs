/*
 * Binds fourteen columns through BaseColumn. MOV_ID, MOVTIPO_ID, AGENTE_ID, both dates and VALOR
 * are non-nullable value types, while IDENTIFICADOR and the five ids from CAIXA_ID onward are
 * nullable decimals.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class PosMovModel : BaseModel
    {
        [BaseColumn("MOV_ID")]
        public Decimal MovId { get; set; }
        /// <summary>
        /// Decimal here, while PosMovTipoModel declares MovTipoId as int.
        /// </summary>
        [BaseColumn("MOVTIPO_ID")]
        public Decimal MovTipoId { get; set; }
        [BaseColumn("AGENTE_ID")]
        public Decimal AgenteId { get; set; }
        [BaseColumn("DATAMOV")]
        public DateTime DataMov { get; set; }
        [BaseColumn("DATALANC")]
        public DateTime DataLanc { get; set; }
        /// <summary>
        /// A string, not a bool or enum, and this class places no limit on its values.
        /// </summary>
        [BaseColumn("DC")]
        public String DC { get; set; }
        [BaseColumn("VALOR")]
        public Decimal Valor { get; set; }
        [BaseColumn("IDENTIFICADOR")]
        public Decimal? Identificador { get; set; }
        [BaseColumn("HISTORICO")]
        public String Historico { get; set; }
        [BaseColumn("CAIXA_ID")]
        public Decimal? CaixaId { get; set; }
        [BaseColumn("USUARIO_ID")]
        public Decimal? UsuarioId { get; set; }
        [BaseColumn("POS_ID")]
        public Decimal? PosId { get; set; }
        [BaseColumn("CAIXA_FCHT_ID")]
        public Decimal? CaixaFchtId { get; set; }
        [BaseColumn("CAIXA_FCHT_TIT_ID")]
        public Decimal? CaixaFchtTitId { get; set; }
    }
}
