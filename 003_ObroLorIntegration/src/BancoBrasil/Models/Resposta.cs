/*
 * Plain data holder for a reply, with return codes and error text followed by identifiers, the
 * payment line, the bar code and the beneficiary address. Every field is a string except
 * codigoRetornoPrograma.
 */
namespace ObroLor.Integration.BancoBrasil.Models
{
    public class Resposta
    {
        public string siglaSistemaMensagem { get; set; }

        /// <summary>
        /// The only numeric field, whereas the error position and return type that follow are
        /// strings.
        /// </summary>
        public int codigoRetornoPrograma { get; set; }

        public string nomeProgramaErro { get; set; }

        public string textoMensagemErro { get; set; }

        public string numeroPosicaoErroPrograma { get; set; }

        public string codigoTipoRetornoPrograma { get; set; }

        public string textoNumeroTituloCobrancaBb { get; set; }

        /// <summary>
        /// Carteira and its variation come back as strings, although Requisicao sends them as
        /// Int16, so comparing the two needs a conversion.
        /// </summary>
        public string numeroCarteiraCobranca { get; set; }

        public string numeroVariacaoCarteiraCobranca { get; set; }

        public string codigoPrefixoDependenciaBeneficiario { get; set; }

        public string numeroContaCorrenteBeneficiario { get; set; }

        public string codigoCliente { get; set; }

        public string linhaDigitavel { get; set; }

        public string codigoBarraNumerico { get; set; }

        public string codigoTipoEnderecoBeneficiario { get; set; }

        public string nomeLogradouroBeneficiario { get; set; }

        public string nomeBairroBeneficiario { get; set; }

        public string nomeMunicipioBeneficiario { get; set; }

        public string codigoMunicipioBeneficiario { get; set; }

        public string siglaUfBeneficiario { get; set; }

        public string codigoCepBeneficiario { get; set; }

        public string indicadorComprovacaoBeneficiario { get; set; }

        public string numeroContratoCobranca { get; set; }
        public string caminhoBoleto { get; set; }
    }
}
