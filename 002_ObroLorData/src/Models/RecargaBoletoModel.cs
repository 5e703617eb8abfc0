/*
 * Binds two decimal ids, two DateTime values and three strings through BaseColumn. It names
 * ObroLor.Utils.BaseModel in full because that namespace is not imported here.
 */
using ObroLor.Utils.Attributes;
using System;

namespace ObroLor.Data.Models
{
    public class RecargaBoletoModel : ObroLor.Utils.BaseModel
    {
        [BaseColumn("RECARGA_BOLETO_ID")]
        public decimal RecargaBoletoId { get; set; }
        [BaseColumn("RECARGA_ID")]
        public decimal RecargaId { get; set; }
        [BaseColumn("VENCIMENTO")]
        public DateTime Vencimento { get; set; }
        [BaseColumn("EMISSAO")]
        public DateTime Emissao { get; set; }
        /// <summary>
        /// LINHA_DIGITAVEL, CODIGO_BARRA_NUMERICO and CAMINHO_BOLETO share their column names with
        /// BoletoEmAbertoDto.
        /// </summary>
        [BaseColumn("LINHA_DIGITAVEL")]
        public string LinhaDigitavel { get; set; }
        [BaseColumn("CODIGO_BARRA_NUMERICO")]
        public string CodigoBarraNumerico { get; set; }
        [BaseColumn("CAMINHO_BOLETO")]
        public string CaminhoBoleto { get; set; }
    }
}
