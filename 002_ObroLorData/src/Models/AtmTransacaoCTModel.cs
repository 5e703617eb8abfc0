/*
 * Maps one CT record under an AtmTransacao_Id: the CT_Numero string and its decimal Valor, bound
 * by BaseColumn.
 */
namespace ObroLor.Data.Models
{
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmTransacaoCTModel : BaseModel
    {
        [BaseColumn("ATMTRANSACAO_ID")]
        public decimal AtmTransacao_Id { get; set; }
        [BaseColumn("CT_NUMERO")]
        public string CT_Numero { get; set; }
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }
    }
}
