/*
 * The tagged properties pair with names through BaseColumn, while the untagged Banco holds a whole
 * BancoModel. BancoId and Banco can be set independently, and nothing here keeps them matching.
 */
namespace ObroLor.Data.Models
{
    public class ContaBancariaDestModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CONTA_BANCARIA_DEST_ID")]
        public decimal ContaBancariaDestId { get; set; }
        [Utils.Attributes.BaseColumn("BANCO_ID")]
        public decimal BancoId { get; set; }
        [Utils.Attributes.BaseColumn("AGENCIA")]
        public string Agencia { get; set; }
        [Utils.Attributes.BaseColumn("CONTA")]
        public string Conta { get; set; }
        [Utils.Attributes.BaseColumn("CPF_CNPJ")]
        public string CpfCnpj { get; set; }
        [Utils.Attributes.BaseColumn("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// Banco is null until some code assigns it, so readers must handle the null case.
        /// </summary>
        public BancoModel Banco { get; set; }
    }
}
