/*
 * Binds RECARGA_CT_ID, RECARGA_ID and VALOR as decimals, CARTAO_TRANSPORTE as a string and
 * CARTAO_TRANSPORTE_ID as a nullable decimal.
 */
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class RecargaCartaoTransporteModel : ObroLor.Utils.BaseModel
    {
        [BaseColumn("RECARGA_CT_ID")]
        public decimal RecargaCartaoTransporteId { get; set; }
        [BaseColumn("RECARGA_ID")]
        public decimal RecargaId { get; set; }
        [BaseColumn("CARTAO_TRANSPORTE")]
        public string CartaoTransporte { get; set; }
        /// <summary>
        /// Nullable and independent of the CARTAO_TRANSPORTE string, so either can be set without
        /// the other.
        /// </summary>
        [BaseColumn("CARTAO_TRANSPORTE_ID")]
        public decimal? CartaoTransporteId { get; set; }
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }
    }
}
