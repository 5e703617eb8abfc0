/*
 * Every property of this BaseModel carries a BaseColumn name. CaixaFchtId and CaixaFchtTitId share
 * their decimal type and attribute strings with the keys of PosCaixaFchCTModel and
 * PosCaixaFchTituloCTModel.
 */
namespace ObroLor.Data.Models
{
    public class PosCaixaFchReceberModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CAIXA_FCHT_REC_ID")]
        public decimal CaixaFchtReceberId { get; set; }
        [Utils.Attributes.BaseColumn("CAIXA_FCHT_ID")]
        public decimal CaixaFchtId { get; set; }
        [Utils.Attributes.BaseColumn("POS_ID")]
        public decimal PosId { get; set; }
        [Utils.Attributes.BaseColumn("AGENTE_ID")]
        public decimal AgenteId { get; set; }
        [Utils.Attributes.BaseColumn("VALOR")]
        public decimal Valor { get; set; }
        /// <summary>
        /// FormaRecebimento is a nullable Enums.FormaPagamento, so it may be null. The two decimals
        /// after it are also nullable, unlike the four ids and Valor above.
        /// </summary>
        [Utils.Attributes.BaseColumn("FORMA_RECEBIMENTO")]
        public Enums.FormaPagamento? FormaRecebimento { get; set; }
        [Utils.Attributes.BaseColumn("CAIXA_FCHT_TIT_ID")]
        public decimal? CaixaFchtTitId { get; set; }
        [Utils.Attributes.BaseColumn("IDENTIFICADOR")]
        public decimal? Identificador { get; set; }
    }
}
