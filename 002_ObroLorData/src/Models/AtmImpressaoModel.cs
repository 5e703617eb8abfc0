/*
 * Maps one IMPRESSAO record: an integer id, the Impressao text and an integer Tamanho stored in
 * column TAMANHO_IMPRESSAO.
 */
namespace ObroLor.Data.Models
{
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmImpressaoModel : BaseModel
    {
        [BaseColumn("IMPRESSAO_ID")]
        public int ImpressaoId { get; set; }
        [BaseColumn("IMPRESSAO")]
        public string Impressao { get; set; }
        [BaseColumn("TAMANHO_IMPRESSAO")]
        public int Tamanho { get; set; }
    }
}
