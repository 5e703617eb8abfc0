/*
 * Maps one CEL record under an AtmTransacao_Id: CEL_Numero as text, CEL_Operadora as an integer
 * code and a decimal Valor, each bound to its column by BaseColumn.
 */
namespace ObroLor.Data.Models
{
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmTransacaoCelModel : BaseModel
    {
        [BaseColumn("ATMTRANSACAO_ID")]
        public decimal AtmTransacao_Id { get; set; }
        [BaseColumn("CEL_NUMERO")]
        public string CEL_Numero { get; set; }
        [BaseColumn("CEL_OPERADORA")]
        public int CEL_Operadora { get; set; }
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }
    }
}
