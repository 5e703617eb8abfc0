/*
 * This model has the shape of CartaoTransporteModel without Apelido and Excluido, plus a decimal
 * NumInterno tagged first. Five properties carry BaseColumn names, and the six from DataHora on
 * carry none.
 */
using System;

namespace ObroLor.Data.Models
{
    public class CartaoTransporte_InternoModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("NUMINTERNO")]
        public decimal NumInterno { get; set; }
        [Utils.Attributes.BaseColumn("CARTAO_TRANSPORTE_ID")]
        public decimal CartaoTransporteId { get; set; }
        [Utils.Attributes.BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        [Utils.Attributes.BaseColumn("CARTAO_TRANSPORTE")]
        public string CartaoTransporte { get; set; }
        [Utils.Attributes.BaseColumn("TIPO")]
        public int? Tipo { get; set; }
        /// <summary>
        /// These members are untagged, so they start at their defaults: DataHora at
        /// DateTime.MinValue, Saldo at 0, and the four nullable members at null.
        /// </summary>
        public DateTime DataHora { get; set; }
        public decimal Saldo { get; set; }
        public DateTime? DataHoraVT { get; set; }
        public decimal? SaldoVT { get; set; }
        public decimal? ValorMin { get; set; }
        public decimal? ValorMax { get; set; }
    }
}
