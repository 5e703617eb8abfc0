/*
 * Maps one ATMCAIXA record to typed properties, each tagged with a BaseColumn attribute naming its
 * column, and adds no logic beyond what it inherits from BaseModel.
 */
namespace ObroLor.Data.Models
{
    using System;
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmCaixaModel : BaseModel
    {
        [BaseColumn("ATMCAIXA_ID")]
        public int AtmCaixa_Id { get; set; }
        [BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [BaseColumn("DATA")]
        public DateTime Data { get; set; }
        [BaseColumn("DATAABERTURA")]
        public DateTime DataAbertura { get; set; }
        /// <summary>
        /// Nullable, so a record without a DATAENCERRAMENTO value carries null here, while
        /// DataAbertura always holds a DateTime.
        /// </summary>
        [BaseColumn("DATAENCERRAMENTO")]
        public DateTime? DataEncerramento { get; set; }
        [BaseColumn("VALDIN")]
        public decimal ValDin { get; set; }
        [BaseColumn("VALDEB")]
        public decimal ValDeb { get; set; }
        [BaseColumn("VALCRED")]
        public decimal ValCred { get; set; }
    }
}
