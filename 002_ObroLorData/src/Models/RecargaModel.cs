/*
 * Binds the columns below through BaseColumn, reading BOLETO and SITUACAO as the enums RecargaTipo
 * and RecargaSituacao. It adds unmapped members: two text properties derived from those enums,
 * three single related models and three collections. The related members carry no column attribute
 * and stay null until code outside this class assigns them.
 */
using ObroLor.Utils.Attributes;
using System;
using System.Collections.Generic;

namespace ObroLor.Data.Models
{
    public class RecargaModel : ObroLor.Utils.BaseModel
    {
        [BaseColumn("RECARGA_ID")]
        public decimal RecargaId { get; set; }
        [BaseColumn("CLIENTE_ID")]
        public decimal ClienteId { get; set; }
        [BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        [BaseColumn("FORMA_PAGAMENTO_ID")]
        public decimal? FormaPagamentoId { get; set; }
        [BaseColumn("CONTA_BANCARIA_ID")]
        public decimal? ContaBancariaId { get; set; }
        [BaseColumn("CONTA_BANCARIA_DEST_ID")]
        public decimal? ContaBancariaDestId { get; set; }
        /// <summary>
        /// Named Boleto but typed RecargaTipo. TipoDesc switches on it, and RecargaTipo.Boleto is
        /// only one of its values.
        /// </summary>
        [BaseColumn("BOLETO")]
        public RecargaTipo Boleto { get; set; }
        [BaseColumn("DATA_HORA")]
        public DateTime DataHora { get; set; }
        [BaseColumn("TOTAL")]
        public decimal Total { get; set; }
        [BaseColumn("TRANSACAO")]
        public string Transacao { get; set; }
        [BaseColumn("TRANSACAO_UUID")]
        public string TransacaoUuId { get; set; }
        [BaseColumn("AUTORIZACAO")]
        public string Autorizacao { get; set; }
        [BaseColumn("ERRO")]
        public string Erro { get; set; }
        [BaseColumn("SITUACAO")]
        public RecargaSituacao Situacao { get; set; }
        [BaseColumn("CLEAR_SALE_CODE")]
        public string ClearSaleCode { get; set; }
        [BaseColumn("CLEAR_SALE_STATUS")]
        public string ClearSaleStatus { get; set; }
        [BaseColumn("CLEAR_SALE_SCORE")]
        public decimal? ClearSaleScore { get; set; }
        [BaseColumn("AUTORIZACAO_CLIENTE_ID")]
        public decimal? AutorizacaoClienteId { get; set; }
        [BaseColumn("AUTORIZACAO_DATA_HORA")]
        public DateTime? AutorizacaoDataHora { get; set; }

        /// <summary>
        /// Enum ToString gives the member name, or the number as text when the stored value matches
        /// no member.
        /// </summary>
        public string SituacaoDesc { get { return Situacao.ToString(); } }
        public string TipoDesc {  get
            {
                switch (Boleto)
                {
                    case RecargaTipo.Boleto: return "Boleto";
                    case RecargaTipo.CartaoCredito: return "Cartão de Crédito";
                    case RecargaTipo.Transferencia: return "Transferência";
                    // Covers any RecargaTipo value other than the three listed, such as a number
                    // with no named member.
                    default: return "Não catalogado";
                }
            } }

        /// <summary>
        /// Neither this property nor the five below it has a BaseColumn attribute, so none of them
        /// is bound to a column.
        /// </summary>
        public FormaPagamentoModel FormaPagamento { get; set; }
        public ContaBancariaModel ContaBancaria { get; set; }
        public ContaBancariaDestModel ContaBancariaDest { get; set; }
        public ICollection<RecargaCartaoTransporteModel> RecargaCartoesTransportes { get; set; }
        public ICollection<RecargaBoletoModel> RecargaBoletos { get; set; }
        public ICollection<ContaBancariaModel> ContasBancarias { get; set; }
    }
}
