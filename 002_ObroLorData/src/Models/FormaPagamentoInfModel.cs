using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    /// <summary>
    /// Model que representa os dados da forma de pagamento cadastrada no programa configurador
    /// </summary>
    public class FormaPagamentoInfModel : BaseModel
    {
        #region Properties

        /// <summary>
        /// Código da forma de pagamento
        /// </summary>
        [BaseColumn("FORMA_PAGAMENTO_INF_ID")]
        public decimal FormaPagamentoInfId { get; set; }

        /// <summary>
        /// Descrição da forma de pagamento
        /// </summary>
        [BaseColumn("FORMA_PAGAMENTO")]
        public string FormaPagamento { get; set; }

        /// <summary>
        /// Valor mínimo da forma de pagamento
        /// </summary>
        [BaseColumn("VALMIN")]
        public decimal ValorMinimo { get; set; }

        /// <summary>
        /// Informa se a forma de pagamento esta ativa
        /// </summary>
        [BaseColumn("SITUACAO")]
        public bool Situacao { get; set; }

        #endregion
    }
}
