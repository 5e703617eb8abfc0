/*
 * This BaseModel holds one timestamped record, keyed by a decimal Atm_Log_Id and tied to an int
 * Atm_Id. The six int properties after DataHora are plain auto-properties with no range checks, so
 * their values pass through unchanged.
 */
using System;

namespace ObroLor.Data.Models
{
    public class AtmLogModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("ATM_LOG_ID")]
        public decimal Atm_Log_Id { get; set; }
        [Utils.Attributes.BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [Utils.Attributes.BaseColumn("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Utils.Attributes.BaseColumn("IMP_PAPEL_STA")]
        public int Imp_Papel_Sta { get; set; }
        [Utils.Attributes.BaseColumn("IMP_TAMPA_STA")]
        public int Imp_Tampa_Sta { get; set; }
        [Utils.Attributes.BaseColumn("PINPAD_STA")]
        public int Pinpad_Sta { get; set; }
        [Utils.Attributes.BaseColumn("NOTEIRO_STA")]
        public int Noteiro_Sta { get; set; }
        [Utils.Attributes.BaseColumn("PINPAD_HAB")]
        public int Pinpad_Hab { get; set; }
        [Utils.Attributes.BaseColumn("NOTEIRO_HAB")]
        public int Noteiro_Hab { get; set; }
    }
}
