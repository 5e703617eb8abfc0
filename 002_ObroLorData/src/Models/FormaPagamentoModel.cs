/*
 * The tagged properties pair with names through BaseColumn. BandeiraId is int, the same type as
 * BandeiraModel.BandeiraId, and the untagged Bandeira reference is null until assigned and is not
 * kept in step with that id.
 */
using System;

namespace ObroLor.Data.Models
{
    public class FormaPagamentoModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("FORMA_PAGAMENTO_ID")]
        public decimal FormaPagamentoId { get; set; }
        [Utils.Attributes.BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        [Utils.Attributes.BaseColumn("BANDEIRA_ID")]
        public int BandeiraId { get; set; }
        [Utils.Attributes.BaseColumn("TIPO_CARTAO")]
        public int TipoCartao { get; set; }
        [Utils.Attributes.BaseColumn("NUMERO")]
        public string Numero { get; set; }
        /// <summary>
        /// Validade is non-nullable, so an unset instance holds DateTime.MinValue.
        /// </summary>
        [Utils.Attributes.BaseColumn("VALIDADE")]
        public DateTime Validade { get; set; }
        [Utils.Attributes.BaseColumn("CODIGO_SEGURANCA")]
        public string CodigoSeguranca { get; set; }
        [Utils.Attributes.BaseColumn("NOME")]
        public string Nome { get; set; }
        [Utils.Attributes.BaseColumn("TOKEN")]
        public string Token { get; set; }
        /// <summary>
        /// Excluido is a string here, whereas it is bool in CartaoTransporteModel. Any check on it
        /// therefore works on text.
        /// </summary>
        [Utils.Attributes.BaseColumn("EXCLUIDO")]
        public string Excluido { get; set; }

        public BandeiraModel Bandeira { get; set; }
    }
}
