using ObroLor.Utils;
using ObroLor.Utils.Attributes;
using System;

namespace ObroLor.Data.Models
{
    /// <summary>
    /// Maps one RECAPP_RECARGA_PIX row; each property is bound to the column named in its
    /// BaseColumn attribute.
    /// </summary>
    public class RecargaPixModel : BaseModel
    {
        #region Properties

        /// <summary>
        /// Sequencial da tranzação
        /// </summary>
        [BaseColumn("RECARGA_PIX_ID")]
        public decimal RecargaPixId { get; set; }

        /// <summary>
        /// Sequencial da recarga
        /// </summary>
        [BaseColumn("RECARGA_ID")]
        public decimal RecargaId { get; set; }

        /// <summary>
        /// Número Serial 
        /// </summary>
        [BaseColumn("NUMERO_SERIAL")]
        public string NumeroSerial { get; set; }

        /// <summary>
        /// Identificador da cobrança PIX na integração
        /// </summary>
        [BaseColumn("INTEGRACAO_ID")]
        public string Integracao_Id { get; set; }

        /// <summary>
        /// Identificador da transação PIX
        /// </summary>
        [BaseColumn("TX_ID")]
        public string Tx_Id { get; set; }

        /// <summary>
        /// Copia e cola do Qr Code
        /// </summary>
        [BaseColumn("COPIA_COLA")]
        public string CopiaCola { get; set; }

        /// <summary>
        /// Valor da PIX
        /// </summary>
        [BaseColumn("VALOR")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Situaçao da PIX 
        /// </summary>
        [BaseColumn("SITUACAO")]
        public RecargaPixSituacao Situacao { get; set; }

        /// <summary>
        /// Data de expiração da PIX
        /// </summary>
        [BaseColumn("EXPIRA_EM")]
        public DateTime ExpiraEm { get; set; }

        /// <summary>
        /// Id retornado pela integração
        /// </summary>
        [BaseColumn("ID")]
        public string Id { get; set; }

        #endregion
    }
}
