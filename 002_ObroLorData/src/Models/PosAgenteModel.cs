/*
 * This BaseModel pairs a decimal AgenteId, two int ids, three strings and an int Situacao with
 * names through BaseColumn. AgenteTipoId is int, matching PosAgenteTipoModel.AgenteTipoId.
 */
namespace ObroLor.Data.Models
{
    public class PosAgenteModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("AGENTE_ID")]
        public decimal AgenteId { get; set; }
        [Utils.Attributes.BaseColumn("AGENTETIPO_ID")]
        public int AgenteTipoId { get; set; }
        [Utils.Attributes.BaseColumn("IDPESSOA")]
        public int IdPessoa { get; set; }
        [Utils.Attributes.BaseColumn("EMAIL")]
        public string Email { get; set; }
        [Utils.Attributes.BaseColumn("CELULAR")]
        public string Celular { get; set; }
        [Utils.Attributes.BaseColumn("OBSERVACAO")]
        public string Observacao { get; set; }
        [Utils.Attributes.BaseColumn("SITUACAO")]
        public int Situacao { get; set; }
    }
}
