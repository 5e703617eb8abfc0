/*
 * Maps one AtmSangria record for an ATM: its date, AtmCartao_Id, Valor, and an optional IdTitulo
 * with its ValorTitulo, through BaseColumn attributes.
 */
namespace ObroLor.Data.Models
{
    using System;
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmSangriaModel : BaseModel
    {
        [BaseColumn("ATMSANGRIA_ID")]
        public decimal AtmSangria_Id { get; set; }
        [BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [BaseColumn("DATA")]
        public DateTime Data { get; set; }
        [BaseColumn("ATMCARTAO_ID")]
        public decimal AtmCartao_Id { get; set; }
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }
        /// <summary>
        /// Nullable&lt;decimal&gt;: null when the record has no IDTITULO, whereas ValorTitulo is a
        /// plain decimal and cannot be null.
        /// </summary>
        [BaseColumn("IDTITULO")]
        public Nullable<decimal> IdTitulo { get; set; }
        [BaseColumn("VALORTITULO")]
        public decimal ValorTitulo { get; set; }
    }
}
