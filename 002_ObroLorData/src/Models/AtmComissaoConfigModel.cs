/*
 * Carries decimal percentages PercDin, PercDeb and PercCred for one IdParceiro and TipoTransacao
 * pair, each property bound to its column by BaseColumn.
 */
namespace ObroLor.Data.Models
{
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmComissaoConfigModel : BaseModel
    {
        [BaseColumn("IDPARCEIRO")]
        public int IdParceiro { get; set; }
        [BaseColumn("TIPOTRANSACAO")]
        public int TipoTransacao { get; set; }
        [BaseColumn("PERCDIN")]
        public decimal PercDin { get; set; }
        [BaseColumn("PERCDEB")]
        public decimal PercDeb { get; set; }
        [BaseColumn("PERCcred")]
        public decimal PercCred { get; set; }
    }
}
