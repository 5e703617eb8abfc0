/*
 * Binds two columns through BaseColumn: VALCEDULA as a decimal and QTDCEDULA as a 32-bit integer.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class AtmCofreDinModel : BaseModel
    {
        [BaseColumn("VALCEDULA")]
        public Decimal ValCedula { get; set; }
        [BaseColumn("QTDCEDULA")]
        public Int32 QtdCedula { get; set; }
    }    
}
