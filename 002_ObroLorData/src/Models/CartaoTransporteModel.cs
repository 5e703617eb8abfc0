/*
 * Only the first six properties carry BaseColumn names. The six after Excluido have no attribute
 * name to be paired with, so they hold only what other code assigns to them directly.
 */
using System;

namespace ObroLor.Data.Models
{
    public class CartaoTransporteModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CARTAO_TRANSPORTE_ID")]
        public decimal CartaoTransporteId { get; set; }
        [Utils.Attributes.BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        [Utils.Attributes.BaseColumn("CARTAO_TRANSPORTE")]
        public string CartaoTransporte { get; set; }
        [Utils.Attributes.BaseColumn("APELIDO")]
        public string Apelido { get; set; }
        [Utils.Attributes.BaseColumn("TIPO")]
        public int? Tipo { get; set; }
        [Utils.Attributes.BaseColumn("EXCLUIDO")]
        public bool Excluido { get; set; }        
        /// <summary>
        /// These members are untagged. Until assigned, DataHora is DateTime.MinValue and Saldo is
        /// 0, while the four nullable members after them start as null.
        /// </summary>
        public DateTime DataHora { get; set; }        
        public decimal Saldo { get; set; }
        public DateTime? DataHoraVT { get; set; }
        public decimal? SaldoVT { get; set; }
        public decimal? ValorMin { get; set; }
        public decimal? ValorMax { get; set; }        
    }
}
