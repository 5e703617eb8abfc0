/*
 * This has the same layout as ContaBancariaDestModel, plus a decimal UsuarioId and a separate
 * ContaDigito string. The untagged Banco reference is not kept in step with BancoId.
 */
namespace ObroLor.Data.Models
{
    public class ContaBancariaModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("CONTA_BANCARIA_ID")]
        public decimal ContaBancariaId { get; set; }
        [Utils.Attributes.BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        /// <summary>
        /// BancoId is decimal here but int in BancoModel. Comparing the two converts the int to
        /// decimal implicitly.
        /// </summary>
        [Utils.Attributes.BaseColumn("BANCO_ID")]
        public decimal BancoId { get; set; }
        [Utils.Attributes.BaseColumn("AGENCIA")]
        public string Agencia { get; set; }
        [Utils.Attributes.BaseColumn("CONTA")]
        public string Conta { get; set; }
        [Utils.Attributes.BaseColumn("CONTA_DIGITO")]
        public string ContaDigito { get; set; }
        [Utils.Attributes.BaseColumn("CPF_CNPJ")]
        public string CpfCnpj { get; set; }
        [Utils.Attributes.BaseColumn("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// Banco is untagged and stays null until assigned.
        /// </summary>
        public BancoModel Banco { get; set; }
    }
}
