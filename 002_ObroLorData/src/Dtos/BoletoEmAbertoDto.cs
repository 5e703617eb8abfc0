/*
 * Carries values whose properties are tagged through BaseColumn with column names, several of
 * which differ from the property names. Imagem is the only property without a column.
 */
using System;
using ObroLor.Utils;
using ObroLor.Utils.Attributes;

namespace ObroLor.Data.Dtos
{
    public class BoletoEmAbertoDto : BaseModel
    {
        [BaseColumn("CAIXA_ID")]
        public Decimal CaixaId { get; set; }
        [BaseColumn("ATM_ID")]
        public Decimal AtmId { get; set; }
        [BaseColumn("CAIXA_FCHT_TIT_ID")]
        public Decimal CaixaFechamentoTituloId { get; set; }
        /// <summary>
        /// Maps to the NOME column even though the property is called Usuario.
        /// </summary>
        [BaseColumn("NOME")]
        public String Usuario { get; set; }
        [BaseColumn("DATAEMISSAO")]
        public DateTime DataEmissao { get; set; }
        [BaseColumn("DATAVENCIMENTO")]
        public DateTime DataVencimento { get; set; }
        /// <summary>
        /// Held as Double, while the id columns are Decimal.
        /// </summary>
        [BaseColumn("VALOR")]
        public Double Valor { get; set; }
        [BaseColumn("LINHA_DIGITAVEL")]
        public String LinhaDigitavel { get; set; }
        [BaseColumn("CODIGO_BARRA_NUMERICO")]
        public String CodigoBarraNumerico { get; set; }
        [BaseColumn("CAMINHO_BOLETO")]
        public String CaminhoBoleto { get; set; }
        public String Imagem { get; set; }
    }    
}
