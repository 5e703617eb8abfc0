/*
 * Each property of this BaseModel carries a BaseColumn name. Valor is stored as a string, and
 * Ativo and Validar are bool.
 */
namespace ObroLor.Data.Models
{
    public class BandeiraModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("BANDEIRA_ID")]
        public int BandeiraId { get; set; }
        [Utils.Attributes.BaseColumn("BANDEIRA")]
        public string Bandeira { get; set; }
        [Utils.Attributes.BaseColumn("VALOR")]
        public string Valor { get; set; }
        [Utils.Attributes.BaseColumn("ICONE")]
        public string Icone { get; set; }
        [Utils.Attributes.BaseColumn("ATIVO")]
        public bool Ativo { get; set; }
        [Utils.Attributes.BaseColumn("VALIDAR")]
        public bool Validar { get; set; }
        /// <summary>
        /// This is a nullable int, so an absent value stays null instead of becoming 0.
        /// </summary>
        [Utils.Attributes.BaseColumn("CLEAR_SALE_CODE")]
        public int? ClearSaleCode { get; set; }
    }
}
