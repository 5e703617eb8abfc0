/*
 * This BaseModel holds decimal amounts and int settings keyed by an int AgenteId, each tagged with
 * BaseColumn. AgenteId is decimal in PosAgenteModel, so matching the two needs a conversion.
 */
namespace ObroLor.Data.Models
{
    public class PosAgenteCfgCTModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("AGENTE_ID")]
        public int AgenteId { get; set; }
        [Utils.Attributes.BaseColumn("PERCCOMISSAO")]
        public decimal PercComissao { get; set; }
        /// <summary>
        /// Nothing here checks that BolValMin stays at or below BolValMax.
        /// </summary>
        [Utils.Attributes.BaseColumn("BOLVALMIN")]
        public decimal BolValMin { get; set; }
        [Utils.Attributes.BaseColumn("BOLVALMAX")]
        public decimal BolValMax { get; set; }
        [Utils.Attributes.BaseColumn("BOLALERTA")]
        public int BolAlerta { get; set; }
        [Utils.Attributes.BaseColumn("BOLBLOQ")]
        public int BolBloq { get; set; }
        [Utils.Attributes.BaseColumn("BOLVENCTODIA")]
        public int BolVenctoDia { get; set; }
        [Utils.Attributes.BaseColumn("BOLVALORTX")]
        public decimal BolValorTx { get; set; }
        [Utils.Attributes.BaseColumn("CREDITOVALLIMITE")]
        public decimal CreditoValLimite { get; set; }
        /// <summary>
        /// This property is a short, whereas PosCaixaFchTituloCTModel binds the same PAGBOLCAIXA
        /// string to a decimal property.
        /// </summary>
        [Utils.Attributes.BaseColumn("PAGBOLCAIXA")]
        public short PagamentoBoletoCaixa { get; set; }
    }
}
