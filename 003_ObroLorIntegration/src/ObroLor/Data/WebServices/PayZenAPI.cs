/*
 * Sends four kinds of SOAP request (create payment, create token, find payments, get payment
 * details) to one HTTP endpoint and turns the replies back into typed objects. Each public
 * operation follows the same path: build an Envelope with a freshly signed Header, serialize it
 * and rewrite the plain XML into a SOAP 1.2 document with namespace prefixes, POST it, then strip
 * those prefixes from the reply so XmlSerializer can read it back into an Envelope. The result
 * codes in the reply are then mapped to PayZenException messages, so a caller only gets a response
 * object back when the service reported success. The only shared state is the shop settings read
 * from application configuration and the process-wide TLS setting.
 */
using System;
using System.Text;

using System.Configuration;

using ObroLor.Integration.PayZen.Models;
using System.Xml;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using ObroLor.Integration.PayZen.Exceptions;
using ObroLor.Integration.PayZen.Contracts;

namespace ObroLor.Data.WebServices
{
    /// <summary>
    /// Holds no fields of its own, so instances keep no state between calls. Each operation builds
    /// its own request, header and response objects.
    /// </summary>
    public class PayZenAPI : IPayZenAPI
    {

        /// <summary>
        /// Read from AppSettings on every access rather than cached, so a configuration change is
        /// seen on the next call. If the key is missing, the indexer returns null and ToString
        /// throws NullReferenceException.
        /// </summary>
        string _shopId { get { return ConfigurationManager.AppSettings["payzen_shopid"].ToString(); } }
        /// <summary>
        /// Copied as-is into the header's mode element. The code does not check its value.
        /// </summary>
        string _mode { get { return ConfigurationManager.AppSettings["payzen_mode"].ToString(); } }
        /// <summary>
        /// Used only as the HMAC key when signing each request header, never sent itself.
        /// </summary>
        string _certificate { get { return ConfigurationManager.AppSettings["payzen_certificate"].ToString(); } }
        /// <summary>
        /// The single endpoint that all four operations POST to. Which operation runs is decided
        /// only by the element inside the SOAP body.
        /// </summary>
        string _url { get { return ConfigurationManager.AppSettings["payzen_url"].ToString(); } }

        /// <summary>
        /// ASCII encoding maps any character above 127 to '?', so a key or message with non-ASCII
        /// characters would be signed over different bytes than the caller expects.
        /// </summary>
        private byte[] StringEncode(string text)
        {
            var encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(text);
        }

        /// <summary>
        /// Base64 of the 32-byte SHA-256 HMAC. For example, 32 bytes give ceil(32/3)*4 = 44
        /// characters, ending in one '=' pad.
        /// </summary>
        private string HashEncode(byte[] hash)
        {
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// The HMACSHA256 instance is not disposed here. The key may be any length: the HMAC
        /// algorithm hashes keys longer than the 64-byte block and pads shorter ones.
        /// </summary>
        private byte[] HashHMAC(byte[] key, byte[] message)
        {
            var hash = new HMACSHA256(key);
            return hash.ComputeHash(message);
        }

        /// <summary>
        /// Public so the same signature can be computed outside this class. Argument order matters:
        /// the first parameter is the message and the second is the key, and StringEncode is
        /// applied to each before hashing.
        /// </summary>
        public string HmacSha256(string stringToSign, string key)
        {
            return HashEncode(HashHMAC(StringEncode(key), StringEncode(stringToSign)));
        }

        /// <summary>
        /// Called once per request, so every envelope carries its own requestId and timestamp. The
        /// signature ties the two together, so they must not be changed after the token is
        /// computed.
        /// </summary>
        private Header GetHeader()
        {
            // Uses UTC with a literal 'T' separator and a literal 'Z' suffix (neither is a .NET
            // custom format specifier), giving whole-second ISO 8601 form. The signature is
            // computed over exactly this string.
            var timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            // Guid.ToString() gives the 36-character hyphenated "D" format, which becomes part of
            // both the header and the signed text.
            var requestId = Guid.NewGuid().ToString();
            // Signs the concatenation requestId + timestamp with no separator, keyed by the
            // configured certificate. Reordering the two would produce a different token.
            var authToken = HmacSha256(requestId + timestamp, _certificate);

            // Fields are copied into the serializable Header model. The element names it produces
            // are the ones TrataSoapRequest later rewrites by exact text.
            return new Header
            {
                shopId = _shopId,
                mode = _mode,
                requestId = requestId,
                timestamp = timestamp,
                authToken = authToken
            };
        }

        /// <summary>
        /// Turns the model into a SOAP 1.2 document by plain text replacement on the serialized
        /// XML, not by XML namespace attributes on the model. Every Replace matches an exact
        /// string, so any change to the model's element names or to XmlSerializer's output layout
        /// must be matched here. The final LoadXml parses the result and confirms it is still
        /// well-formed XML before it is sent.
        /// </summary>
        private XmlDocument TrataSoapRequest(Envelope envelope)
        {
            try
            {
                // The serializer is built from the runtime type of the envelope, so a subclass of
                // Envelope would be serialized with its own members.
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(envelope.GetType());

                // A StringWriter reports UTF-16 as its encoding, which is why the serialized text
                // begins with a utf-16 XML declaration that is removed next.
                using (StringWriter textWriter = new StringWriter())
                {
                    xmlSerializer.Serialize(textWriter, envelope);
                    String serializedXml = textWriter.ToString();


                    // Removal needs the declaration and the following "\r\n" to match exactly.
                    // XmlDocument.Save writes its own declaration later when the document is sent.
                    serializedXml = serializedXml.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n", "");
                    // XmlSerializer may emit the xsd and xsi declarations in either order, so both
                    // orderings are replaced on this and the next line. Either way, the root
                    // becomes soap:Envelope, declaring the soap and v5 prefixes used below.
                    serializedXml = serializedXml.Replace("<Envelope xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">", "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:v5=\"http://v5.ws.vads.lyra.com/\">");
                    serializedXml = serializedXml.Replace("<Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:v5=\"http://v5.ws.vads.lyra.com/\">");
                    // Only the closing root tag is rewritten here. Header and Body tags are
                    // handled separately below.
                    serializedXml = serializedXml.Replace("</Envelope>", "</soap:Envelope>");

                    // 9 is the length of "</Header>", so the substring runs from the start of the
                    // text up to and including the closing header tag. That is the whole
                    // soap:Envelope opening tag plus the Header element.
                    String header = serializedXml.Substring(0, serializedXml.IndexOf("</Header>") + 9);

                    // The header's children are moved into a separate namespace, declared on
                    // soap:Header with its own soapHeader prefix. Working on the extracted header
                    // keeps these renames away from any body element that has the same name.
                    header = header.Replace("<Header>", "<soap:Header xmlns:soapHeader=\"http://v5.ws.vads.lyra.com/Header/\">");
                    header = header.Replace("</Header>", "</soap:Header>");
                    header = header.Replace("<shopId>", "<soapHeader:shopId>");
                    header = header.Replace("</shopId>", "</soapHeader:shopId>");
                    header = header.Replace("<requestId>", "<soapHeader:requestId>");
                    header = header.Replace("</requestId>", "</soapHeader:requestId>");
                    header = header.Replace("<timestamp>", "<soapHeader:timestamp>");
                    header = header.Replace("</timestamp>", "</soapHeader:timestamp>");
                    header = header.Replace("<mode>", "<soapHeader:mode>");
                    header = header.Replace("</mode>", "</soapHeader:mode>");
                    header = header.Replace("<authToken>", "<soapHeader:authToken>");
                    header = header.Replace("</authToken>", "</soapHeader:authToken>");

                    // Swaps the original header text for the rewritten one. The same IndexOf is
                    // evaluated again on the unchanged string, so both calls yield the same
                    // prefix.
                    serializedXml = serializedXml.Replace(serializedXml.Substring(0, serializedXml.IndexOf("</Header>") + 9), header);

                    // Body has no children carrying the soapHeader prefix, so it only needs the
                    // soap prefix.
                    serializedXml = serializedXml.Replace("<Body>", "<soap:Body>");
                    serializedXml = serializedXml.Replace("</Body>", "</soap:Body>");

                    // Only the four operation root elements get the v5 prefix. Their child
                    // elements stay unprefixed and without a namespace, because the v5 namespace
                    // is declared as a prefix and not as a default.
                    serializedXml = serializedXml.Replace("<createPayment>", "<v5:createPayment>");
                    serializedXml = serializedXml.Replace("</createPayment>", "</v5:createPayment>");
                    serializedXml = serializedXml.Replace("<createToken>", "<v5:createToken>");
                    serializedXml = serializedXml.Replace("</createToken>", "</v5:createToken>");
                    serializedXml = serializedXml.Replace("<findPayments>", "<v5:findPayments>");
                    serializedXml = serializedXml.Replace("</findPayments>", "</v5:findPayments>");
                    serializedXml = serializedXml.Replace("<getPaymentDetails>", "<v5:getPaymentDetails>");
                    serializedXml = serializedXml.Replace("</getPaymentDetails>", "</v5:getPaymentDetails>");

                    // LoadXml throws XmlException if the text edits left mismatched tags or
                    // undeclared prefixes. The catch below wraps that error too.
                    XmlDocument soapEnvelopeXml = new XmlDocument();
                    soapEnvelopeXml.LoadXml(serializedXml);
                    return soapEnvelopeXml;
                }
            }
            catch (Exception ex)
            {
                // The envelope object, not its XML, is attached to the inner exception's Data so
                // the failing request can be inspected from the wrapper's InnerException.
                ex.Data.Add("request", envelope);
                throw new Exception("Erro ao serializar request payzen.", ex);
            }
        }

        /// <summary>
        /// Reverses the request rewriting so the reply fits the unqualified element names of the
        /// Envelope model. As with the request, each Replace needs an exact match of the service's
        /// prefix and namespace text. A tag the service writes differently is left untouched and
        /// then either deserializes as null or makes Deserialize throw.
        /// </summary>
        private Envelope TrataSoapResponse(String soapResponse)
        {
            // Keeps the untouched reply because soapResponse is reassigned by every Replace. The
            // catch block attaches this original text, not the edited one.
            String soapResponseAux = soapResponse;
            try
            {
                // The root tag must carry exactly this single xmlns declaration to be recognised.
                // Anything else leaves a qualified root that the unqualified Envelope type will
                // not accept.
                soapResponse = soapResponse.Replace("<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\">", "<Envelope>");
                soapResponse = soapResponse.Replace("</soap:Envelope>", "</Envelope>");

                // Two header spellings are handled, one with an env prefix declared on the tag and
                // one with the soap prefix from the root. Both map to the same plain Header
                // element.
                soapResponse = soapResponse.Replace("<env:Header xmlns:env=\"http://www.w3.org/2003/05/soap-envelope\">", "<Header>");
                soapResponse = soapResponse.Replace("</env:Header>", "</Header>");

                soapResponse = soapResponse.Replace("<soap:Header>", "<Header>");
                soapResponse = soapResponse.Replace("</soap:Header>", "</Header>");

                // Header children arrive unprefixed but with a default namespace on each opening
                // tag. Only the opening tags need rewriting, since their closing tags already have
                // no prefix.
                soapResponse = soapResponse.Replace("<shopId xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<shopId>");
                soapResponse = soapResponse.Replace("<requestId xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<requestId>");
                soapResponse = soapResponse.Replace("<timestamp xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<timestamp>");
                soapResponse = soapResponse.Replace("<mode xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<mode>");
                soapResponse = soapResponse.Replace("<authToken xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<authToken>");

                // The body is expected to use the soap prefix declared on the root.
                soapResponse = soapResponse.Replace("<soap:Body>", "<Body>");
                soapResponse = soapResponse.Replace("</soap:Body>", "</Body>");

                // Each operation's response root is declared with an ns2 prefix. Both tags are
                // rewritten so the unqualified response models can bind. Child elements inside
                // these responses are not touched here.
                soapResponse = soapResponse.Replace("<ns2:createPaymentResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<createPaymentResponse>");
                soapResponse = soapResponse.Replace("</ns2:createPaymentResponse>", "</createPaymentResponse>");

                soapResponse = soapResponse.Replace("<ns2:createTokenResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<createTokenResponse>");
                soapResponse = soapResponse.Replace("</ns2:createTokenResponse>", "</createTokenResponse>");

                soapResponse = soapResponse.Replace("<ns2:findPaymentsResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<findPaymentsResponse>");
                soapResponse = soapResponse.Replace("</ns2:findPaymentsResponse>", "</findPaymentsResponse>");

                soapResponse = soapResponse.Replace("<ns2:getPaymentDetailsResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<getPaymentDetailsResponse>");
                soapResponse = soapResponse.Replace("</ns2:getPaymentDetailsResponse>", "</getPaymentDetailsResponse>");

                // Reads the edited text back into the same Envelope type used for requests. Only
                // the Body member for the operation that was called is expected to be filled.
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Envelope));
                using (StringReader reader = new StringReader(soapResponse))
                {
                    return (Envelope)xmlSerializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                // Any failure during replacement or deserialization is reported with the raw reply
                // attached, under the "response" key of the inner exception's Data.
                ex.Data.Add("response", soapResponseAux);
                throw new Exception("Erro ao Deserializar response payzen", ex);
            }
        }

        /// <summary>
        /// Checks the status block that all four operations share. Code 0 returns normally and
        /// every other value throws, so a caller reaching the line after this call knows the
        /// service accepted the request. Example: responseCode 10 throws "Transação não
        /// encontrada.".
        /// </summary>
        private void TratarRetorno(commonResponse commonResponse)
        {

            // Only the codes listed below have their own message. Any other nonzero value, such as
            // 4 or 17, falls to the default case.
            switch (commonResponse.responseCode)
            {
                // 0 is the only value that lets execution continue.
                case 0: break;
                case 1: throw new PayZenException("Ação não autorizada.");
                case 2: throw new PayZenException("Atributo inválido.");
                case 3: throw new PayZenException("A solicitação não pôde ser processada.");
                case 10: throw new PayZenException("Transação não encontrada.");
                case 11: throw new PayZenException("Status da transação incorreto.");
                case 12: throw new PayZenException("A transação já existe.");
                case 13: throw new PayZenException("Data incorreta (o valor do atributo 'submissionDate' está distante demais da data atual).");
                case 14: throw new PayZenException("Nenhuma mudança.");
                case 15: throw new PayZenException("Há resultados demais.");
                case 16: throw new PayZenException("A transação inicial foi recusada por um motivo que proíbe a duplicação. Pedir ao portador que pague com um outro meio de pagamento.");
                case 20: throw new PayZenException("Valor inválido no atributo 'amount'.");
                case 21: throw new PayZenException("Moeda inválida no atributo 'currency'.");
                case 22: throw new PayZenException("Tipo de cartão desconhecido.");
                case 23: throw new PayZenException("Data inválida nos atributos 'expiryMonth' e/ou 'expiryYear'.");
                case 24: throw new PayZenException("O 'cvv' é obrigatório.");
                case 25: throw new PayZenException("Número de contrato desconhecido.");
                case 26: throw new PayZenException("O número de cartão é inválido.");
                case 30: throw new PayZenException("O Token Cartão não foi encontrado.");
                case 31: throw new PayZenException("Token Cartão inválido (rescindido, vazio...).");
                case 32: throw new PayZenException("Atributo 'subscriptionId' não encontrado.");
                case 33: throw new PayZenException("Atributo 'rrule' inválido ou assinatura já rescindida.");
                case 34: throw new PayZenException("O Token Cartão já existe.");
                case 35: throw new PayZenException("Criação do Token Cartão recusada.");
                case 36: throw new PayZenException("Atributo 'paymentToken' tratado.");
                case 40: throw new PayZenException("Atributo 'amount' não autorizado.");
                case 41: throw new PayZenException("Números do cartão não encontrados.");
                case 42: throw new PayZenException("Saldo do meio de pagamento insuficiente.");
                case 43: throw new PayZenException("O reembolso não é autorizado para este contrato.");
                case 50: throw new PayZenException("Nenhum brand encontrado.");
                case 51: throw new PayZenException("Estabelecimento não afiliado.");
                case 52: throw new PayZenException("Assinatura do ACS inválida.");
                case 53: throw new PayZenException("Erro técnico 3DS.");
                case 54: throw new PayZenException("Parâmetro 3DS incorreto.");
                case 55: throw new PayZenException("3DS desativado.");
                case 56: throw new PayZenException("PAN não encontrado.");
                case 81: throw new PayZenException("Captura manual não compatível com esta rede.");
                case 83: throw new PayZenException("Reembolso impossível para uma transação não paga.");
                case 97: throw new PayZenException("Erro OneyWs.");
                case 98: throw new PayZenException("Atributo RequestId inválido.");
                case 99: throw new PayZenException("Erro desconhecido.");
                // Keeps the rule that any nonzero code throws, even for a value not in the list
                // above.
                default: throw new PayZenException("Erro não catalogado.");
            }
        }

        /// <summary>
        /// Second check used only by CreatePayment, applied after TratarRetorno has passed. It
        /// reads paymentError from the paymentResponse block, so that block must be present in the
        /// reply. 0 returns normally, and every other value throws a PayZenException with a message
        /// chosen by code.
        /// </summary>
        private void TratarRetornoCreatePayment(createPaymentResponse createPaymentResponse)
        {
            // The case list is not contiguous. Codes absent from it, such as 56 or 84, reach the
            // default case. Several different codes share one message, so the message alone does
            // not always identify the code.
            switch (createPaymentResponse.createPaymentResult.paymentResponse.paymentError)
            {
                // 0 is the only value that lets a payment response be returned to the caller.
                case 0: break;
                case 1: throw new PayZenException("A transação não foi encontrada");
                case 2: throw new PayZenException("A transação não foi encontrada");
                case 3: throw new PayZenException("Esta ação não está autorizada para uma transação com este status {0}.");
                case 4: throw new PayZenException("Esta transação não está autorizada neste contexto.");
                case 5: throw new PayZenException("A transação já existe.");
                case 6: throw new PayZenException("Valor de transação inválida.");
                case 7: throw new PayZenException("Esta ação não for mais possível para uma transação criada nesta data.");
                case 8: throw new PayZenException("A data de vencimento do cartão não autoriza esta ação.");
                case 9: throw new PayZenException("CVV obrigatório para o cartão.");
                case 10: throw new PayZenException("O valor do reembolso é superior ao valor inicial.");
                case 11: throw new PayZenException("A soma dos reembolsos efetuados é superior ao valor inicial.");
                case 12: throw new PayZenException("A duplicação de um crédito (reembolso) não for autorizado.");
                case 13: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 14: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 15: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 16: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 17: throw new PayZenException("A configuração remota do contrato Aurore falhou.");
                case 18: throw new PayZenException("A análise da resposta Cetelem falhou.");
                case 19: throw new PayZenException("Moeda desconhecida.");
                case 20: throw new PayZenException("Tipo de cartão inválido.");
                case 21: throw new PayZenException("Nenhum contrato encontrado para este pagamento. Favor mudar os dados ou entrar em contato com seu gerente em caso de falhas repetidas.");
                case 22: throw new PayZenException("Loja não encontrada.");
                case 23: throw new PayZenException("Contrato ambíguo.");
                case 24: throw new PayZenException("Contrato inválido.");
                case 25: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 26: throw new PayZenException("Número de cartão inválido.");
                case 27: throw new PayZenException("Número de cartão inválido.");
                case 28: throw new PayZenException("Número de cartão inválido.");
                case 29: throw new PayZenException("Número de cartão inválido.");
                case 30: throw new PayZenException("Número de cartão inválido (Luhn)");
                case 31: throw new PayZenException("Número de cartão inválido (comprimento)");
                case 32: throw new PayZenException("Número de cartão inválido (não encontrado)");
                case 33: throw new PayZenException("Número de cartão inválido (não encontrado)");
                case 34: throw new PayZenException("Controle cartão com autorização sistemática falhou.");
                case 35: throw new PayZenException("Controle e-Carte Bleue falhou.");
                case 36: throw new PayZenException("A transação foi recusada pelo controle dos riscos.");
                case 37: throw new PayZenException("Interrupção não gerenciada durante o pagamento.");
                case 38: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 39: throw new PayZenException("A transação foi recusada pelo 3D Secure.");
                case 40: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 41: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 42: throw new PayZenException("Um erro interno ocorreu durante a consulta do número de cartão.");
                case 43: throw new PayZenException("Um erro interno ocorreu durante a consulta do número de cartão");
                case 44: throw new PayZenException("Esta ação não é permitida para transações presenciais.");
                case 45: throw new PayZenException("Moeda inválida para a modificação.");
                case 46: throw new PayZenException("O valor está superior ao valor autorizado.");
                case 47: throw new PayZenException("A data de apresentação desejada é posterior à data de validade da autorização.");
                case 48: throw new PayZenException("A modificação requerida é inválida.");
                case 49: throw new PayZenException("Definição do pagamento múltiplo inválido.");
                case 50: throw new PayZenException("Loja desconhecida.");
                case 51: throw new PayZenException("Taxa desconhecida.");
                case 52: throw new PayZenException("O contrato acabou desde o {0}.");
                case 53: throw new PayZenException("A loja {0} fechou desde o {1}.");
                case 54: throw new PayZenException("Parâmetro recusado porque pode conter dados sensíveis {0}.");
                case 55: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 57: throw new PayZenException("Erro na recuperação do token cartão.");
                case 58: throw new PayZenException("O status do token cartão não está compatível com esta operação.");
                case 59: throw new PayZenException("Erro na recuperação do token cartão.");
                case 60: throw new PayZenException("Token cartão existente.");
                case 61: throw new PayZenException("Token cartão inválido.");
                case 62: throw new PayZenException("Criação de token cartão recusada.");
                case 63: throw new PayZenException("A assinatura já existe.");
                case 64: throw new PayZenException("Esta assinatura já foi cancelada.");
                case 65: throw new PayZenException("Este assinatura não é válida.");
                case 66: throw new PayZenException("A regra de recorrência não é válida.");
                case 67: throw new PayZenException("Criação da assinatura recusada.");
                case 68: throw new PayZenException("Cancelamento recusado.");
                case 69: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 70: throw new PayZenException("Código país inválido.");
                case 71: throw new PayZenException("Configuração do serviço web inválido.");
                case 72: throw new PayZenException("Autorização recusada pela Cofinoga.");
                case 73: throw new PayZenException("Autorização de 1 BRL recusada.");
                case 74: throw new PayZenException("Configuração de pagamento inválida.");
                case 75: throw new PayZenException("A operação foi recusada por PayPal.");
                case 76: throw new PayZenException("O nome do portador não consta.");
                case 77: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 78: throw new PayZenException("Identificador de transação não definido.");
                case 79: throw new PayZenException("Código de transação já utilizado.");
                case 80: throw new PayZenException("O código de transação venceu.");
                case 81: throw new PayZenException("Conteúdo do tema config inválido.");
                case 82: throw new PayZenException("O reembolso não está autorizado.");
                case 83: throw new PayZenException("Valor de transação fora dos valores permitidos.");
                case 85: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 87: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 88: throw new PayZenException("Reembolso impossível: após 60 dias, PayPal proíbe o reembolso das transações.");
                case 89: throw new PayZenException("A modificação não for autorizada.");
                case 90: throw new PayZenException("Um erro foi encontrado durante o reembolso desta transação.");
                case 91: throw new PayZenException("Nenhuma opção de pagamento ativada para este contrato.");
                case 92: throw new PayZenException("Um erro ocorreu durante o cálculo do canal de pagamento.");
                case 93: throw new PayZenException("Um erro ocorreu durante o retorno do comprador para a página de finalização de pagamento.");
                case 94: throw new PayZenException("Um erro técnico ocorreu.");
                case 96: throw new PayZenException("Um erro foi encontrado durante a captura desta transação.");
                case 97: throw new PayZenException("Data de apresentação esta distante demais.");
                case 98: throw new PayZenException("Data de transação inválida.");
                case 99: throw new PayZenException("Um erro ocorreu durante o cálculo da procedência do pagamento.");
                case 100: throw new PayZenException("Falhar do controle do e-cartão comercial.");
                case 101: throw new PayZenException("Recusado porque a primeira parcela foi recusada.");
                case 103: throw new PayZenException("A sincronização do status da transação com o sistema externo falhou.");
                case 104: throw new PayZenException("Um erro foi encontrado durante a captura desta transação.");
                case 105: throw new PayZenException("Um erro de segurança foi encontrado durante o processo 3DS desta transação.");
                case 106: throw new PayZenException("Moeda não adequada para este contrato e/ou esta loja.");
                case 107: throw new PayZenException("O cartão associado ao token cartão não esta mais válido.");
                case 108: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 109: throw new PayZenException("Prazo de espera excedido quando o comprador foi redirecionado.");
                case 110: throw new PayZenException("Cartão de pagamento não adequado para este contrato.");
                case 111: throw new PayZenException("Recusa de transacções sem transferência de responsabilidade");
                case 112: throw new PayZenException("O cancelamento não está autorizado.");
                case 113: throw new PayZenException("A duplicação não está autorizada.");
                case 115: throw new PayZenException("O reembolso não está autorizado.");
                case 116: throw new PayZenException("Pagamento manual não autorizado para este cartão.");
                case 118: throw new PayZenException("Pagamento manual parcelado não autorizado para este cartão.");
                case 119: throw new PayZenException("A data submetida é inválida.");
                case 120: throw new PayZenException("A opção de pagamento da transação inicial não pode ser aplicada.");
                case 124: throw new PayZenException("Cartão inativo.");
                case 125: throw new PayZenException("Pagamento recusado pelo comprador.");
                case 126: throw new PayZenException("Esta ação é impossível porque a sequência de pagamento não acabou.");
                case 128: throw new PayZenException("Meio de pagamento inválido.");
                case 129: throw new PayZenException("Código PIN inválido.");
                case 130: throw new PayZenException("Saldo esgotado");
                case 131: throw new PayZenException("Saldo insuficiente");
                case 136: throw new PayZenException("Transações derivadas recusadas, sem transferência de responsabilidade na primeira transação.");
                case 137: throw new PayZenException("A transação já existe.");
                case 138: throw new PayZenException("O reembolso parcial não for permitido para esta transação.");
                case 139: throw new PayZenException("Reembolso recusado.");
                case 140: throw new PayZenException("Ocorreu um problema técnico durante o pagamento.");
                case 141: throw new PayZenException("O analisador de risco recusou esta transação.");
                case 142: throw new PayZenException("O tipo de cartão usado não é válido com o modo de pagamento solicitado.");
                case 143: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 144: throw new PayZenException("Uma transação em modo produção foi marcada em modo teste pelo adquirente.");
                case 145: throw new PayZenException("Uma transação em modo teste foi marcada em modo produção pelo adquirente.");
                case 146: throw new PayZenException("Código sms inválido.");
                case 147: throw new PayZenException("O módulo de gestão de fraudes solicitou a recusa desta transação.");
                case 148: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação. A transação não foi criada.");
                case 149: throw new PayZenException("O tempo limite da sessão de pagamento acabou (caso do comprador redirecionado para o ACS e que não finaliza a autenticação 3D Secure).");
                case 150: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação. A transação não foi criada.");
                case 151: throw new PayZenException("Uma transação Facily Pay não pode ser cancelada/modificada/reembolsada entre 23h30 e 5h30.");
                case 152: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 153: throw new PayZenException("Ocorreu uma falha durante a chamada para o serviçoBanque Accord.");
                case 155: throw new PayZenException("A transação Facily Pay não pôde ser cancelada/modificada/reembolsada: o status da transação impede realizar a ação solicitada. Lembrete sobre uma transação Facily Pay : um reembolso deve aguardar um prazo de dois dias após a captura, o prazo entre dois reembolsos é de um dia, um reembolso parcial é limitado a 20 dias, um reembolso total é limitado a 6 meses.");
                case 156: throw new PayZenException("Operação não compatível.");
                case 158: throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 159: throw new PayZenException("O valor é inferior ao valor mínimo autorizado (mínimo={0} {1}).");
                case 160: throw new PayZenException("É impossível reembolsar um transação não paga.");
                case 164: throw new PayZenException("Opção de pagamento inválida.");
                case 165: throw new PayZenException("O tipo de documento de identidade está presente, mas não consta seu número.");
                case 166: throw new PayZenException("O número de documento de identidade está presente, mas não consta seu tipo.");
                case 167: throw new PayZenException("O tipo de documento de identidade é desconhecido.");
                case 168: throw new PayZenException("O número de documento de identidade é inválido.");
                case 169: throw new PayZenException("Os dados específicos que devem ser enviadas ao adquirente são inválidos.");
                case 170: throw new PayZenException("O pagamento adiado não é autorizado.");
                case 171: throw new PayZenException("O número de meses para o pagamento adiado não é autorizado.");
                case 172: throw new PayZenException("A cinemática de pagamento selecionada é inválida.");
                case 173: throw new PayZenException("Erro no serviço Express Checkout de PayPal.");
                case 174: throw new PayZenException("Emissor de cartão não disponível.");
                case 175: throw new PayZenException("Cancelamento impossível, favor tentar um reembolso.");
                case 176: throw new PayZenException("Reembolso impossível, favor tentar um cancelamento.");
                case 177: throw new PayZenException("Nenhuma resposta ao pedido de autorização foi recebida dentro do prazo.");
                case 178: throw new PayZenException("Cancelamento impossível, a transação já foi cancelada.");
                case 179: throw new PayZenException("O status da transação é desconhecido.");
                case 182: throw new PayZenException("O CPF/CNPJ do cliente é incorreto.");
                case 183: throw new PayZenException("O formato do CPF/CNPJ do cliente é incorreto.");
                // Any unlisted paymentError still throws, so an unrecognised code is never treated
                // as success.
                default: throw new PayZenException("Erro não catalogado.");
            }
        }

        /// <summary>
        /// Sends a createPayment body and returns the response only when both responseCode and
        /// paymentError are 0. Network and HTTP errors come out of GetResponse as WebException, not
        /// PayZenException.
        /// </summary>
        public createPaymentResponse CreatePayment(createPayment createPayment)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this assignment also limits
            // every other outgoing connection in the process to TLS 1.2. The other three
            // operations set the same value again.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The cast holds because WebRequest.Create returns an HttpWebRequest for http and
            // https URLs.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = "POST";

            // Only one Body member is set per request. TrataSoapRequest's replacements rely on
            // that member's element name to add the v5 prefix.
            var data = new Envelope();
            data.Header = GetHeader();
            data.Body = new Body
            {
                createPayment = createPayment
            };

            // Serialization happens before the request stream is opened, so a serialization error
            // leaves no connection half-written.
            XmlDocument soapEnvelopeXml = TrataSoapRequest(data);

            // The request body must be written and its stream closed before GetResponse is called.
            // XmlDocument.Save writes an XML declaration naming the encoding it uses.
            using (Stream stream = request.GetRequestStream())
                soapEnvelopeXml.Save(stream);


            // HttpWebRequest.GetResponse throws WebException for an error HTTP status. A SOAP
            // fault sent with such a status never reaches TrataSoapResponse.
            using (WebResponse response = request.GetResponse())
            {
                using (StreamReader rd = new StreamReader(response.GetResponseStream()))
                {
                    // The whole reply is read into memory first, because the namespace stripping
                    // works on the complete text.
                    Envelope env = TrataSoapResponse(rd.ReadToEnd());
                    // The common status is checked before the payment-specific error. When both
                    // are nonzero, the responseCode message is the one the caller sees.
                    TratarRetorno(env.Body.createPaymentResponse.createPaymentResult.commonResponse);
                    // Runs only after TratarRetorno returned, so it only sees replies whose
                    // responseCode is 0.
                    TratarRetornoCreatePayment(env.Body.createPaymentResponse);
                    // Returns the response model itself, not the full envelope. The header of the
                    // reply is read but not checked.
                    return env.Body.createPaymentResponse;
                }
            }
        }

        /// <summary>
        /// Same flow as CreatePayment with a createToken body. It applies only the shared
        /// responseCode check, because no paymentError is read for tokens.
        /// </summary>
        public createTokenResponse CreateToken(createToken createToken)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = "POST";

            var data = new Envelope();
            data.Header = GetHeader();
            data.Body = new Body
            {
                createToken = createToken
            };

            XmlDocument soapEnvelopeXml = TrataSoapRequest(data);

            using (Stream stream = request.GetRequestStream())
                soapEnvelopeXml.Save(stream);


            using (WebResponse response = request.GetResponse())
            {
                using (StreamReader rd = new StreamReader(response.GetResponseStream()))
                {
                    Envelope env = TrataSoapResponse(rd.ReadToEnd());
                    // Navigates createTokenResponse, then createTokenResult, then commonResponse.
                    // Each of these must have been deserialized from the reply for the check to
                    // run.
                    TratarRetorno(env.Body.createTokenResponse.createTokenResult.commonResponse);
                    return env.Body.createTokenResponse;
                }
            }
        }

        /// <summary>
        /// Same request and response flow with a findPayments body. Only the shared responseCode
        /// decides success.
        /// </summary>
        public findPaymentsResponse FindPayments(findPayments findPayments)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = "POST";

            var data = new Envelope();
            data.Header = GetHeader();
            data.Body = new Body
            {
                findPayments = findPayments
            };

            XmlDocument soapEnvelopeXml = TrataSoapRequest(data);

            using (Stream stream = request.GetRequestStream())
                soapEnvelopeXml.Save(stream);
            
            using (WebResponse response = request.GetResponse())
            {
                using (StreamReader rd = new StreamReader(response.GetResponseStream()))
                {
                    Envelope env = TrataSoapResponse(rd.ReadToEnd());
                    // A nonzero responseCode throws before the result list is returned, so the
                    // caller never sees a partial result for a failed search.
                    TratarRetorno(env.Body.findPaymentsResponse.findPaymentsResult.commonResponse);
                    return env.Body.findPaymentsResponse;
                }
            }
        }

        /// <summary>
        /// Same flow with a getPaymentDetails body. It adds one more rule: a transaction labelled
        /// as refused is reported as an exception, not returned.
        /// </summary>
        public getPaymentDetailsResponse GetPaymentDetails(getPaymentDetails getPaymentDetails)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = "POST";

            var data = new Envelope();
            data.Header = GetHeader();
            data.Body = new Body
            {
                getPaymentDetails = getPaymentDetails
            };

            XmlDocument soapEnvelopeXml = TrataSoapRequest(data);

            using (Stream stream = request.GetRequestStream())
                soapEnvelopeXml.Save(stream);


            using (WebResponse response = request.GetResponse())
            {
                using (StreamReader rd = new StreamReader(response.GetResponseStream()))
                {
                    Envelope env = TrataSoapResponse(rd.ReadToEnd());
                    // The status label is only looked at after responseCode is 0, so an error code
                    // always takes precedence over the refused-transaction message.
                    TratarRetorno(env.Body.getPaymentDetailsResponse.getPaymentDetailsResult.commonResponse);
                    // Upper-casing makes the comparison ignore case, so "refused" and "Refused"
                    // also throw. Any other label, including an empty one, lets the response
                    // through.
                    if (env.Body.getPaymentDetailsResponse.getPaymentDetailsResult.commonResponse.transactionStatusLabel.ToUpper() == "REFUSED")
                    {
                        throw new PayZenException("Transação recusada.");
                    }
                    return env.Body.getPaymentDetailsResponse;
                }
            }
        }
    }
}
