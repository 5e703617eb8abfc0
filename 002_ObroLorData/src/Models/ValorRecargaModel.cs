/*
 * Holds a numeric code, a description and a value stored as text.
 */
using ObroLor.Utils;

namespace ObroLor.Data.Models
{
    public class ValorRecargaModel : BaseModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Valor { get; set; }
    }
}
