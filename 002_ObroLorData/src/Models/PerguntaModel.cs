/*
 * This is a plain BaseModel that pairs an int PerguntaId and two strings with names through
 * BaseColumn and only stores values.
 */
namespace ObroLor.Data.Models
{
    public class PerguntaModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("PERGUNTA_ID")]
        public int PerguntaId { get; set; }
        [Utils.Attributes.BaseColumn("PERGUNTA")]
        public string Pergunta { get; set; }
        [Utils.Attributes.BaseColumn("RESPOSTA")]
        public string Resposta { get; set; }
    }
}
