/*
 * Maps one log record for an ATM: a timestamp, a TransacaoLogTipo value in Tipo, and the text
 * fields Mensagem, Metodo, Identificador, Identificacao and Detalhes, each bound to its column by
 * BaseColumn.
 */
namespace ObroLor.Data.Models
{
    using System;
    using ObroLor.Data.Enums;
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmLogPosModel : BaseModel
    {
        /// <summary>
        /// The property name differs from its column ATM_LOG_ID; the attribute, not the property
        /// name, fixes the column.
        /// </summary>
        [BaseColumn("ATM_LOG_ID")]
        public decimal Atm_Log_Pos_Id { get; set; }
        [BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [BaseColumn("DATAHORA")]
        public DateTime DataHora { get; set; }
        [BaseColumn("TIPO")]
        public TransacaoLogTipo Tipo { get; set; }
        [BaseColumn("MENSAGEM")]
        public string Mensagem { get; set; }
        [BaseColumn("METODO")]
        public string Metodo { get; set; }
        [BaseColumn("IDENTIFICADOR")]
        public string Identificador { get; set; }
        [BaseColumn("IDENTIFICACAO")]
        public string Identificacao { get; set; }
        [BaseColumn("DETALHES")]
        public string Detalhes { get; set; }
    }
}
