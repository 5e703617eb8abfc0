/*
 * Plain mutable data holder for one request: numeric codes, amounts, date strings, and payer and
 * guarantor details, all with public getters and setters. Nothing is checked on assignment, so
 * every rule about formats, ranges and required fields rests with whoever fills it in and whatever
 * receives it.
 */
using System;

namespace ObroLor.Integration.BancoBrasil.Models
{
    public class Requisicao
    {
       
        public int numeroConvenio { get; set; }

        /// <summary>
        /// Int16 fields like this one only hold -32768 to 32767, so an int value must be cast in
        /// and a larger one will not fit.
        /// </summary>
        public Int16 numeroCarteira { get; set; }

        public Int16 numeroVariacaoCarteira { get; set; }

        public Int16 codigoModalidadeTitulo { get; set; }

        /// <summary>
        /// Dates are plain strings, so no format is enforced here and the caller decides how each
        /// one is written.
        /// </summary>
        public string dataEmissaoTitulo { get; set; }

        public string dataVencimentoTitulo { get; set; }

        /// <summary>
        /// The original amount is a decimal, unlike the discount, rebate, interest and fine amounts
        /// below, which are double and so can carry binary rounding error.
        /// </summary>
        public decimal valorOriginalTitulo { get; set; }

        public Int16 codigoTipoDesconto { get; set; }

        public string dataDescontoTitulo { get; set; }

        public double percentualDescontoTitulo { get; set; }

        public double valorDescontoTitulo { get; set; }

        public double valorAbatimentoTitulo { get; set; }

        public Int16 quantidadeDiaProtesto { get; set; }

        /// <summary>
        /// This code and codigoTipoMulta are int, while most other type codes in this class are
        /// Int16.
        /// </summary>
        public int codigoTipoJuroMora { get; set; }

        public double percentualJuroMoraTitulo { get; set; }

        public double valorJuroMoraTitulo { get; set; }

        public int codigoTipoMulta { get; set; }

        public string dataMultaTitulo { get; set; }

        public double percentualMultaTitulo { get; set; }

        public double valorMultaTitulo { get; set; }

        public string codigoAceiteTitulo { get; set; }

        public Int16 codigoTipoTitulo { get; set; }

        public string textoDescricaoTipoTitulo { get; set; }

        public string indicadorPermissaoRecebimentoParcial { get; set; }

        public string textoNumeroTituloBeneficiario { get; set; }

        public string textoCampoUtilizacaoBeneficiario { get; set; }

        public int codigoTipoContaCaucao { get; set; }

        public string textoNumeroTituloCliente { get; set; }

        public string textoMensagemBloquetoOcorrencia { get; set; }

        public Int16 codigoTipoInscricaoPagador { get; set; }

        public string numeroInscricaoPagador { get; set; }

        public string nomePagador { get; set; }

        public string textoEnderecoPagador { get; set; }

        public string numeroCepPagador { get; set; }

        public string nomeMunicipioPagador { get; set; }

        public string nomeBairroPagador { get; set; }

        public string siglaUfPagador { get; set; }

        public string textoNumeroTelefonePagador { get; set; }

        public Int16 codigoTipoInscricaoAvalista { get; set; }

        public string numeroInscricaoAvalista { get; set; }

        public string nomeAvalistaTitulo { get; set; }

        public string codigoChaveUsuario { get; set; }

        public int codigoTipoCanalSolicitacao { get; set; }
    }
}
