/*
 * Binds two decimal ids, a date, a user string and four decimal amounts through BaseColumn, and
 * adds a computed total.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Dtos
{
    public class ParcialCaixaDto : BaseModel
    {
        [BaseColumn("POS_ID")]
        public Decimal PosId { get; set; }
        [BaseColumn("CAIXA_ID")]
        public Decimal CaixaId { get; set; }
        [BaseColumn("DATAABERTURA")]
        public DateTime DataAbertura { get; set; }
        [BaseColumn("USUARIO")]
        public String Usuario { get; set; }
        [BaseColumn("VALDIN")]
        public Decimal ValDin { get; set; }        
        [BaseColumn("VALDEB")]
        public Decimal ValDeb { get; set; }
        [BaseColumn("VALCRED")]
        public Decimal ValCred { get; set; }
        [BaseColumn("VALPIX")]
        public Decimal ValPix { get; set; }
        /// <summary>
        /// Computed, not mapped to a column. It is the sum of the four amounts, for example 100 +
        /// 50 + 30 + 20 = 200.
        /// </summary>
        public Decimal ValTotal { get { return ValDin + ValCred + ValDeb + ValPix; } }
    }
}
