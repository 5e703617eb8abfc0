/*
 * This BaseModel pairs a decimal ClienteId, two strings and a bool Ativo with names through
 * BaseColumn. No member does more than store its value.
 */
namespace ObroLor.Data.Models
{
    public class ClienteModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CLIENTE_ID")]
        public decimal ClienteId { get; set; }
        [Utils.Attributes.BaseColumn("NOME")]
        public string Nome { get; set; }
        [Utils.Attributes.BaseColumn("SENHA")]
        public string Senha { get; set; }        
        [Utils.Attributes.BaseColumn("ATIVO")]
        public bool Ativo { get; set; }
    }
}
