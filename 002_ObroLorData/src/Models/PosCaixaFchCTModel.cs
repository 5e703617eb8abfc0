/*
 * Nine properties carry BaseColumn names, and the four after Identificador carry none, so whatever
 * builds the model must assign them. ValTotal is stored as given rather than summed from ValDin,
 * ValDeb, ValCred and ValPix, so nothing keeps it equal to their sum.
 */
using System;

namespace ObroLor.Data.Models
{
    public class PosCaixaFchCTModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CAIXA_FCHT_ID")]
        public decimal CaixaFchtId { get; set; }
        [Utils.Attributes.BaseColumn("CAIXA_ID")]
        public decimal CaixaId { get; set; }
        [Utils.Attributes.BaseColumn("VALDIN")]
        public decimal ValDin { get; set; }
        [Utils.Attributes.BaseColumn("VALDEB")]
        public decimal ValDeb { get; set; }
        [Utils.Attributes.BaseColumn("VALCRED")]
        public decimal ValCred { get; set; }
        [Utils.Attributes.BaseColumn("VALPIX")]
        public decimal ValPix { get; set; }
        [Utils.Attributes.BaseColumn("VALTOTAL")]
        public decimal ValTotal { get; set; }
        [Utils.Attributes.BaseColumn("VALCOMISSAO")]
        public decimal ValComissao { get; set; }
        [Utils.Attributes.BaseColumn("IDENTIFICADOR")]
        public decimal Identificador { get; set; }

        /// <summary>
        /// These members are untagged. The two dates start as DateTime.MinValue and the two
        /// decimals as 0 until assigned.
        /// </summary>
        public DateTime DataAbertura { get; set; }
        public DateTime DataFechamento { get; set; }
        public decimal ValBoleto { get; set; }
        public decimal PosId { get; set; }
    }
}
