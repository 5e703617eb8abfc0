/*
 * This BaseModel types Situacao as the AtmTransacaoPixSituacao enum rather than an int, so
 * whatever fills it must produce a value of that enum. The two decimal ids and the decimal Valor
 * sit beside three string fields, all tagged with BaseColumn.
 */
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class AtmTransacaoPixModel : BaseModel
    {
        [BaseColumn("ATMTRANSACAO_PIX_ID")]
        public decimal AtmTransacaoPix_Id { get; set; }
        [BaseColumn("ATMTRANSACAO_ID")]
        public decimal AtmTransacao_Id { get; set; }
        [BaseColumn("NUMERO_SERIAL")]
        public string NumeroSerial { get; set; }
        [BaseColumn("INTEGRACAO_ID")]
        public string Integracao_Id { get; set; }
        [BaseColumn("TX_ID")]
        public string Tx_Id { get; set; }
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }
        [BaseColumn("SITUACAO")]
        public AtmTransacaoPixSituacao Situacao { get; set; }
    }
}
