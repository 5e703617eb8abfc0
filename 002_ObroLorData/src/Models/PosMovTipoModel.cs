/*
 * Binds an int id, a string DESCRICAO and a short SITUACAO through BaseColumn.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class PosMovTipoModel : BaseModel
    {
        [BaseColumn("MOVTIPO_ID")]
        public int MovTipoId { get; set; }
        [BaseColumn("DESCRICAO")]
        public String Descricao { get; set; }
        /// <summary>
        /// Declared as short, not bool.
        /// </summary>
        [BaseColumn("SITUACAO")]
        public short Situacao { get; set; }
    }
}
