/*
 * Binds the same VALCEDULA and QTDCEDULA columns as AtmCofreDinModel, plus an ATMTRANSACAO_ID
 * decimal, all through BaseColumn.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class AtmTransacaoDinModel : BaseModel
    {
        [BaseColumn("ATMTRANSACAO_ID")]
        public Decimal AtmTransacao_Id { get; set; }
        [BaseColumn("VALCEDULA")]
        public Decimal ValCedula { get; set; }
        [BaseColumn("QTDCEDULA")]
        public Int32 QtdCedula { get; set; }
    }    
}
