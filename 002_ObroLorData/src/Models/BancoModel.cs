/*
 * This class pairs an int BancoId and four strings with names through BaseColumn. Ativo is a
 * string here, unlike the bool Ativo in BandeiraModel, so it carries text rather than true or
 * false.
 */
namespace ObroLor.Data.Models
{
    public class BancoModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("BANCO_ID")]
        public int BancoId { get; set; }
        [Utils.Attributes.BaseColumn("CODIGO")]
        public string Codigo { get; set; }
        [Utils.Attributes.BaseColumn("BANCO")]
        public string Banco { get; set; }
        [Utils.Attributes.BaseColumn("ICONE")]
        public string Icone { get; set; }
        [Utils.Attributes.BaseColumn("ATIVO")]
        public string Ativo { get; set; }
    }
}
