/*
 * Binds an int TERMO_USO_ID and the string TERMO_USO through BaseColumn.
 */
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class TermoUsoModel : ObroLor.Utils.BaseModel
    {
        [BaseColumn("TERMO_USO_ID")]
        public int TermoUsoId { get; set; }
        [BaseColumn("TERMO_USO")]
        public string TermoUso { get; set; }
    }
}
