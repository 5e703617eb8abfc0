/*
 * Every property of this BaseModel carries a BaseColumn name. The members are three non-nullable
 * dates, several decimals, three strings, a short Pago and two nullable dates. No member derives
 * its value from another, so ValorTx and Valor are held separately and nothing ties Pago to the
 * payment dates being set.
 */
using System;

namespace ObroLor.Data.Models
{
    public class PosCaixaFchTituloCTModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CAIXA_FCHT_TIT_ID")]
        public decimal CaixaFchtTitId { get; set; }
        [Utils.Attributes.BaseColumn("CAIXA_FCHT_ID")]
        public decimal CaixaFchtId { get; set; }
        [Utils.Attributes.BaseColumn("DATAGERACAO")]
        public DateTime DataGeracao { get; set; }
        [Utils.Attributes.BaseColumn("DATAEMISSAO")]
        public DateTime DataEmissao { get; set; }
        [Utils.Attributes.BaseColumn("DATAVENCIMENTO")]
        public DateTime DataVencimento { get; set; }
        [Utils.Attributes.BaseColumn("VALORTX")]
        public decimal ValorTx { get; set; }
        [Utils.Attributes.BaseColumn("VALOR")]
        public decimal Valor { get; set; }
        [Utils.Attributes.BaseColumn("LINHA_DIGITAVEL")]
        public string LinhaDigitavel { get; set; }
        [Utils.Attributes.BaseColumn("CODIGO_BARRA_NUMERICO")]
        public string CodBarraNumerico { get; set; }
        [Utils.Attributes.BaseColumn("CAMINHO_BOLETO")]
        public string CaminhoBoleto { get; set; }
        /// <summary>
        /// Pago is a short rather than a bool, so any number the source holds passes through
        /// unchanged.
        /// </summary>
        [Utils.Attributes.BaseColumn("PAGO")]
        public short Pago { get; set; }
        /// <summary>
        /// DataPagamento and DataBaixa are nullable, so they can stay null. The three dates above
        /// are non-nullable and default to DateTime.MinValue instead.
        /// </summary>
        [Utils.Attributes.BaseColumn("DATAPAGAMENTO")]
        public DateTime? DataPagamento { get; set; }
        [Utils.Attributes.BaseColumn("DATABAIXA")]
        public DateTime? DataBaixa { get; set; }
        [Utils.Attributes.BaseColumn("IDENTIFICADOR")]
        public decimal Identificador { get; set; }
        /// <summary>
        /// IdentificadorPagto is nullable, unlike Identificador, so it can stay null when no value
        /// is supplied.
        /// </summary>
        [Utils.Attributes.BaseColumn("IDENTIFICADORPGTO")]
        public decimal? IdentificadorPagto { get; set; }
        /// <summary>
        /// This property is a decimal, while PosAgenteCfgCTModel binds the same PAGBOLCAIXA string
        /// to a short.
        /// </summary>
        [Utils.Attributes.BaseColumn("PAGBOLCAIXA")]
        public decimal PagBolCaixa { get; set; }
    }
}
