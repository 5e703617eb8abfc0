/*
 * Binds the ATMTRANSACAO_TEF_ID and ATMTRANSACAO_ID decimals, one DateTime and eight string
 * columns through BaseColumn.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Models
{
    public class AtmTransacaoTEFModel : BaseModel
    {
        [BaseColumn("ATMTRANSACAO_TEF_ID")]
        public Decimal AtmTransacaoTef_Id { get; set; }
        [BaseColumn("ATMTRANSACAO_ID")]
        public Decimal AtmTransacao_Id { get; set; }
        [BaseColumn("AUTORIZACAO")]
        public String Autorizacao { get; set; }
        /// <summary>
        /// DATAAUTORIZACAO is a non-nullable DateTime, so unlike the string properties, which can
        /// hold null, it cannot represent an absent value.
        /// </summary>
        [BaseColumn("DATAAUTORIZACAO")]
        public DateTime AutorizacaoDataHora { get; set; }
        /// <summary>
        /// The property is TransacaoId but the column is IDTRANSACAO. It is a string, unlike the
        /// decimal AtmTransacao_Id.
        /// </summary>
        [BaseColumn("IDTRANSACAO")]
        public String TransacaoId { get; set; }
        [BaseColumn("INSTITUICAO")]
        public String Instituicao { get; set; }
        [BaseColumn("MODPAGAMENTO")]
        public String ModPagamento { get; set; }
        [BaseColumn("NSUHOST")]
        public String NsuHost { get; set; }
        [BaseColumn("NSUSITEF")]
        public String NsuSiteF { get; set; }
        [BaseColumn("NOMEPORTADOR")]
        public String Nomeportador { get; set; }
        [BaseColumn("NUMEROCARTAO")]
        public String NumeroCartao { get; set; }
    }    
}
