/*
 * Holds one detail record under an AtmComissao_Id and TipoTransacao, with three parallel groups
 * (Din, Deb, Cred), each pairing a value, a percentage and a ValComissao amount, all bound to
 * columns by BaseColumn.
 */
namespace ObroLor.Data.Models
{
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmComissaoDetModel : BaseModel
    {
        /// <summary>
        /// Declared decimal, like AtmComissaoModel.AtmComissao_Id, so detail and header keys
        /// compare without conversion.
        /// </summary>
        [BaseColumn("ATMCOMISSAO_ID")]
        public decimal AtmComissao_Id { get; set; }
        [BaseColumn("TIPOTRANSACAO")]
        public int TipoTransacao { get; set; }
        [BaseColumn("VALDIN")]
        public decimal ValDin { get; set; }
        [BaseColumn("PERCDIN")]
        public decimal PercDin { get; set; }
        [BaseColumn("VALCOMISSAODIN")]
        public decimal ValComissaoDin { get; set; }
        [BaseColumn("VALDEB")]
        public decimal ValDeb { get; set; }
        [BaseColumn("PERCDEB")]
        public decimal PercDeb { get; set; }
        [BaseColumn("VALCOMISSAODEB")]
        public decimal ValComissaoDeb { get; set; }
        [BaseColumn("VALCRED")]
        public decimal ValCred { get; set; }
        [BaseColumn("PERCCRED")]
        public decimal PercCred { get; set; }
        [BaseColumn("VALCOMISSAOCRED")]
        public decimal ValComissaoCred { get; set; }
    }
}
