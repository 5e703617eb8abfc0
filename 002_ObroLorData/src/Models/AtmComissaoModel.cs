/*
 * Maps one AtmComissao record linking an AtmCaixa_Id, an ATM and an IdParceiro to a decimal Valor
 * through BaseColumn attributes.
 */
namespace ObroLor.Data.Models
{
    using System;
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmComissaoModel : BaseModel
    {
        [BaseColumn("ATMCOMISSAO_ID")]
        public decimal AtmComissao_Id { get; set; }
        [BaseColumn("ATMCAIXA_ID")]
        public decimal AtmCaixa_Id { get; set; }
        [BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [BaseColumn("IDPARCEIRO")]
        public int IdParceiro { get; set; }
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }
        /// <summary>
        /// Nullable&lt;decimal&gt;, so a record with no AtmSangria link holds null here.
        /// </summary>
        [BaseColumn("ATMSANGRIA_ID")]
        public Nullable<decimal> AtmSangria_Id { get; set; }
    }
}
