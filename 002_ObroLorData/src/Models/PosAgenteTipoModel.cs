/*
 * This is a plain BaseModel that pairs an int AgenteTipoId, a string Nome and an int Situacao with
 * names through BaseColumn.
 */
namespace ObroLor.Data.Models
{
    public class PosAgenteTipoModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("AGENTETIPO_ID")]
        public int AgenteTipoId { get; set; }
        [Utils.Attributes.BaseColumn("NOME")]
        public string Nome { get; set; }
        [Utils.Attributes.BaseColumn("SITUACAO")]
        public int Situacao { get; set; }
    }
}
