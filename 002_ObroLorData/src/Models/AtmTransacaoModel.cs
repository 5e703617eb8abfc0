/*
 * Maps one ATM transaction row: keys tying it to an ATM, an AtmCaixa_Id, an IdParceiro and
 * optional AtmSangria and AtmComissao records, four decimal amounts (ValDin, ValDeb, ValCred,
 * ValPix), integer Tipo, Situacao and TipoDisp codes, an Erro text, and agent, user and caixa ids.
 * Every property is bound to its column by a BaseColumn attribute.
 */
namespace ObroLor.Data.Models
{
    using System;
    using ObroLor.Utils;
    using ObroLor.Utils.Attributes;

    public class AtmTransacaoModel : BaseModel
    {
        [BaseColumn("ATMTRANSACAO_ID")]
        public decimal AtmTransacao_Id { get; set; }
        [BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [BaseColumn("ATMCAIXA_ID")]
        public decimal AtmCaixa_Id { get; set; }
        [BaseColumn("DATA")]
        public DateTime Data { get; set; }
        [BaseColumn("VALDIN")]
        public decimal ValDin { get; set; }
        [BaseColumn("VALDEB")]
        public decimal ValDeb { get; set; }
        [BaseColumn("VALCRED")]
        public decimal ValCred { get; set; }
        [BaseColumn("VALPIX")]
        public decimal ValPix { get; set; }
        [BaseColumn("TIPO")]
        public int Tipo { get; set; }
        [BaseColumn("SITUACAO")]
        public int Situacao { get; set; }
        [BaseColumn("ERRO")]
        public string Erro { get; set; }
        [BaseColumn("IDPARCEIRO")]
        public int IdParceiro { get; set; }
        /// <summary>
        /// AtmSangria_Id and AtmComissao_Id are nullable, so a transaction not linked to either
        /// holds null, unlike the plain decimal keys above.
        /// </summary>
        [BaseColumn("ATMSANGRIA_ID")]
        public Nullable<decimal> AtmSangria_Id { get; set; }
        [BaseColumn("ATMCOMISSAO_ID")]
        public Nullable<decimal> AtmComissao_Id { get; set; }
        [BaseColumn("TIPODISP")]
        public int TipoDisp { get; set; }
        [BaseColumn("AGENTE_ID")]
        public decimal AgenteId { get; set; }
        [BaseColumn("USUARIO_ID")]
        public decimal UsuarioId { get; set; }
        [BaseColumn("CAIXA_ID")]
        public decimal CaixaId { get; set; }

        [BaseColumn("CARTAO_GRAVADO")]
        public int CartaoGravado { get; set; }

        /// <summary>
        /// Nullable int, so a row without a TRANSACAO_PRODATA value holds null; VersaoPos, being a
        /// string, can hold null as well.
        /// </summary>
        [BaseColumn("TRANSACAO_PRODATA")]
        public int? TransacaoProdata { get; set; }
        [BaseColumn("VERSAO_POS")]
        public string VersaoPos { get; set; }
    }
}
