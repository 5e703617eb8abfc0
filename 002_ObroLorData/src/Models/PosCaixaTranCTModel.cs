/*
 * Binds three decimal ids and six decimal amounts through BaseColumn, and none of them is
 * nullable.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class PosCaixaTranCTModel : BaseModel
    {
        [BaseColumn("CAIXA_TRANT_ID")]
        public Decimal CaixaTrantId { get; set; }
        [BaseColumn("CAIXA_ID")]
        public Decimal CaixaId { get; set; }
        [BaseColumn("TRANSACAO_ID")]
        public Decimal TransacaoId { get; set; }
        [BaseColumn("VALDIN")]
        public Decimal ValDin { get; set; }
        [BaseColumn("VALDEB")]
        public Decimal ValDeb { get; set; }
        [BaseColumn("VALCRED")]
        public Decimal ValCred { get; set; }
        [BaseColumn("VALPIX")]
        public Decimal ValPix { get; set; }
        /// <summary>
        /// PERCCOMISSAO and VALCOMISSAO are stored side by side; nothing in this class computes one
        /// from the other.
        /// </summary>
        [BaseColumn("PERCCOMISSAO")]
        public Decimal PercComissao { get; set; }
        [BaseColumn("VALCOMISSAO")]
        public Decimal ValComissao { get; set; }
    }
}
