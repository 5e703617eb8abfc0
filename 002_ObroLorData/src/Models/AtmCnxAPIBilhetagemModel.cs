/*
 * Three BaseModel properties, each paired through BaseColumn with the name in its attribute: an
 * int AtmId and two strings.
 */
namespace ObroLor.Data.Models
{
    public class AtmCnxAPIBilhetagemModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("ATM_ID")]
        public int AtmId { get; set; }
        [Utils.Attributes.BaseColumn("LOGIN")]
        public string Login { get; set; }
        [Utils.Attributes.BaseColumn("SENHA")]
        public string Senha { get; set; }
    }
}
