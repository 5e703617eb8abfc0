/*
 * Sends card payments and order and transaction lookups to the payment gateway's REST API as JSON,
 * then reshapes the JSON answers into the SOAP-style response classes that the IPayZenAPI contract
 * returns. Each REST-backed public call builds a request DTO from its SOAP-style input, gets a new
 * Basic-authenticated HttpClient from Header(), posts synchronously, checks the HTTP status and
 * passes the deserialized answer to one of the ...ReturnToResponse mappers. Credentials and mode
 * are read from appSettings on every access, so the class keeps no state of its own. Alongside
 * this sit SOAP helpers: an HMAC-signed header, text rewriting that adds and strips namespace
 * prefixes around XmlSerializer, and two tables that turn numeric result codes into
 * PayZenException messages.
 */
using ObroLor.Integration.PayZen.Exceptions;
using ObroLor.Integration.PayZen.Contracts;
using ObroLor.Integration.PayZen.Models;
using ObroLor.Integration.PayZen.Models.API;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ObroLor.Data.WebServices
{
    /// <summary>
    /// Declares no instance fields. Outside itself it touches only appSettings and the process-wide
    /// ServicePointManager protocol setting made in Header().
    /// </summary>
    public class PayZenAPIRest : IPayZenAPI
    {
        #region Private

        /// <summary>
        /// Each settings property re-reads appSettings on every access. A missing key makes the
        /// indexer return null, and the ToString() call then throws NullReferenceException. The
        /// shop id is used both in the SOAP header and as the user part of Basic auth.
        /// </summary>
        private string _shopId => ConfigurationManager.AppSettings["payzen_shopid"].ToString();
        /// <summary>
        /// Password half of the Basic auth pair that Header() builds.
        /// </summary>
        private string _password => ConfigurationManager.AppSettings["payzen_password"].ToString();
        /// <summary>
        /// Copied verbatim into the SOAP header by GetHeader().
        /// </summary>
        private string _mode => ConfigurationManager.AppSettings["payzen_mode"].ToString();
        /// <summary>
        /// Used by GetHeader() only as the text key for the HMAC authToken. It is treated as a
        /// string and never loaded as a certificate object.
        /// </summary>
        private string _certificate => ConfigurationManager.AppSettings["payzen_certificate"].ToString();

        /// <summary>
        /// Encodes with ASCII, so any character outside 0–127 becomes '?' before hashing. A key or
        /// message with accented letters therefore signs differently than it would with UTF-8.
        /// </summary>
        private byte[] StringEncode(string text)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetBytes(text);
        }

        /// <summary>
        /// Returns the raw digest as Base64. A 32-byte HMAC-SHA256 result becomes 44 characters: 10
        /// full 3-byte groups plus 2 leftover bytes, padded with a single '='.
        /// </summary>
        private string HashEncode(byte[] hash)
        {
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Creates a new HMACSHA256 keyed with key on each call, so no hasher state is shared
        /// between signatures.
        /// </summary>
        private byte[] HashHMAC(byte[] key, byte[] message)
        {
            HMACSHA256 algorithm = new HMACSHA256(key);
            return algorithm.ComputeHash(message);
        }

        /// <summary>
        /// Public signing entry point. It ASCII-encodes both the key and the text, computes
        /// HMAC-SHA256 and returns the result as Base64. The text to sign comes first and the key
        /// second, the opposite of HashHMAC's parameter order.
        /// </summary>
        public string HmacSha256(string stringToSign, string key)
        {
            return HashEncode(HashHMAC(StringEncode(key), StringEncode(stringToSign)));
        }

        /// <summary>
        /// Builds the SOAP authentication header from a new GUID as request id and the current UTC
        /// time as timestamp. The authToken signs requestId followed directly by timestamp, with no
        /// separator, under the certificate setting. The receiver can only verify the token if it
        /// joins the same two strings in the same order.
        /// </summary>
        private Header GetHeader()
        {
            var now = DateTime.UtcNow;
            // In this custom format 'T' and 'Z' are literal characters. Because the value comes
            // from UtcNow, the trailing Z matches the real offset, and the string has one-second
            // precision.
            var timestamp = now.ToString("yyyy-MM-ddTHH:mm:ssZ");
            // Default GUID formatting gives 36 characters (32 hex digits and four hyphens), which
            // form the start of the signed text.
            var requestId = Guid.NewGuid().ToString();
            var token = HmacSha256(requestId + timestamp, _certificate);

            // The header carries the same requestId and timestamp that were just signed.
            // Generating either again at this point would break the token.
            return new Header()
            {
                shopId = _shopId,
                mode = _mode,
                requestId = requestId,
                timestamp = timestamp,
                authToken = token
            };
        }

        /// <summary>
        /// Serializes a SOAP Envelope with XmlSerializer, then rewrites the XML text so its
        /// unqualified element names carry the SOAP 1.2 and service prefixes. The rewriting is
        /// plain string replacement, so it depends on the exact text XmlSerializer emits; any
        /// element written in another form passes through unchanged. On failure, the envelope is
        /// attached to the inner exception's Data under "request" and the error is rethrown
        /// wrapped.
        /// </summary>
        private XmlDocument TrataSoapRequest(Envelope envelope)
        {
            try
            {
                // The serializer is built from the runtime type, so a subclass of Envelope is
                // serialized with its own members.
                XmlSerializer serializer = new XmlSerializer(envelope.GetType());

                // A StringWriter reports UTF-16, which is why the declaration removed below names
                // utf-16.
                using (StringWriter stringwriter = new StringWriter())
                {
                    serializer.Serialize(stringwriter, envelope);

                    var requestXml = stringwriter.ToString();
                    // Drops the XML declaration and its CRLF so the text starts at the root
                    // element.
                    requestXml = requestXml.Replace(@"<?xml version=""1.0"" encoding=""utf-16""?>" + "\r\n", "");
                    // Matches one ordering of the xsd and xsi declarations on the root tag; the
                    // next line handles the other ordering. Either way the tag becomes
                    // soap:Envelope, declaring the soap and v5 prefixes that the later
                    // replacements rely on.
                    requestXml = requestXml.Replace("<Envelope xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">", "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:v5=\"http://v5.ws.vads.lyra.com/\">");
                    requestXml = requestXml.Replace("<Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:v5=\"http://v5.ws.vads.lyra.com/\">");
                    // Renames the closing root tag to match the new opening tag.
                    requestXml = requestXml.Replace("</Envelope>", "</soap:Envelope>");
                    // Cuts from the start up to and including the first "</Header>" (9 characters,
                    // hence +9). This confines the header renames below to header fields and keeps
                    // same-named elements in the body untouched. If no "</Header>" exists, IndexOf
                    // gives -1 and the cut is only the first 8 characters, which no header
                    // replacement matches.
                    var headers = requestXml.Substring(0, requestXml.IndexOf("</Header>") + 9);
                    // The soapHeader prefix is declared on soap:Header itself, so it is in scope
                    // only for the header's children.
                    headers = headers.Replace("<Header>", "<soap:Header xmlns:soapHeader=\"http://v5.ws.vads.lyra.com/Header/\">");
                    headers = headers.Replace("</Header>", "</soap:Header>");

                    #region Header                                        
                    // Each header field gets the soapHeader prefix on both its opening and closing
                    // tag. A field added to Header needs its own pair of replacements here, or it
                    // stays unqualified.
                    headers = headers.Replace("<shopId>", "<soapHeader:shopId>");
                    headers = headers.Replace("</shopId>", "</soapHeader:shopId>");
                    headers = headers.Replace("<requestId>", "<soapHeader:requestId>");
                    headers = headers.Replace("</requestId>", "</soapHeader:requestId>");
                    headers = headers.Replace("<timestamp>", "<soapHeader:timestamp>");
                    headers = headers.Replace("</timestamp>", "</soapHeader:timestamp>");
                    headers = headers.Replace("<mode>", "<soapHeader:mode>");
                    headers = headers.Replace("</mode>", "</soapHeader:mode>");
                    headers = headers.Replace("<authToken>", "<soapHeader:authToken>");
                    headers = headers.Replace("</authToken>", "</soapHeader:authToken>");
                    #endregion

                    // Takes the same leading segment from the unchanged full text and swaps in the
                    // rewritten header. string.Replace replaces every occurrence, which here is
                    // the single leading segment.
                    requestXml = requestXml.Replace(requestXml.Substring(0, requestXml.IndexOf("</Header>") + 9), headers);

                    #region Body
                    // Body renames run over the whole document after the header merge. Only the
                    // four operation elements listed get the v5 prefix; their child elements stay
                    // unqualified.
                    requestXml = requestXml.Replace("<Body>", "<soap:Body>");
                    requestXml = requestXml.Replace("</Body>", "</soap:Body>");
                    requestXml = requestXml.Replace("<createPayment>", "<v5:createPayment>");
                    requestXml = requestXml.Replace("</createPayment>", "</v5:createPayment>");
                    requestXml = requestXml.Replace("<createToken>", "<v5:createToken>");
                    requestXml = requestXml.Replace("</createToken>", "</v5:createToken>");
                    requestXml = requestXml.Replace("<findPayments>", "<v5:findPayments>");
                    requestXml = requestXml.Replace("</findPayments>", "</v5:findPayments>");
                    requestXml = requestXml.Replace("<getPaymentDetails>", "<v5:getPaymentDetails>");
                    requestXml = requestXml.Replace("</getPaymentDetails>", "</v5:getPaymentDetails>");
                    #endregion

                    XmlDocument xmlEnvelope = new XmlDocument();

                    // Parsing the rewritten text checks that it is still well-formed XML with
                    // every prefix declared. A bad result throws XmlException, which lands in the
                    // catch below.
                    xmlEnvelope.LoadXml(requestXml);

                    return xmlEnvelope;
                }
            }
            catch (Exception ex)
            {
                // Stores the envelope object rather than the XML text, so a handler can inspect
                // the input that failed.
                ex.Data.Add("request", envelope);
                // Raises a plain Exception, not PayZenException, so serialization failures differ
                // by type from errors reported by the service.
                throw new Exception("Erro ao serializar request payzen.", ex);
            }
        }

        /// <summary>
        /// Does the reverse of TrataSoapRequest: strips the SOAP and service prefixes and inline
        /// namespace declarations from a response so XmlSerializer can read it into the unqualified
        /// Envelope type. Only the exact tag forms listed below are rewritten; a response that
        /// declares its namespaces any other way reaches the serializer as is.
        /// </summary>
        private Envelope TrataSoapResponse(string soapResponse)
        {
            // Keeps the untouched text, because soapResponse is reassigned below. The catch
            // attaches this original rather than the partly rewritten string.
            string response = soapResponse;
            try
            {
                // Matches the envelope only when it carries exactly this single namespace
                // declaration.
                soapResponse = soapResponse.Replace("<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\">", "<Envelope>");
                soapResponse = soapResponse.Replace("</soap:Envelope>", "</Envelope>");
                // The header may arrive with an env prefix and an inline declaration, or with the
                // soap prefix. The two pairs of replacements map both forms to a plain Header.
                soapResponse = soapResponse.Replace("<env:Header xmlns:env=\"http://www.w3.org/2003/05/soap-envelope\">", "<Header>");
                soapResponse = soapResponse.Replace("</env:Header>", "</Header>");
                soapResponse = soapResponse.Replace("<soap:Header>", "<Header>");
                soapResponse = soapResponse.Replace("</soap:Header>", "</Header>");

                #region Tratar headers
                // Header fields arrive with a default namespace on each element. Removing that
                // xmlns attribute lets them bind to unqualified members. Their closing tags have
                // no prefix, so only the opening tags need rewriting.
                soapResponse = soapResponse.Replace("<shopId xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<shopId>");
                soapResponse = soapResponse.Replace("<requestId xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<requestId>");
                soapResponse = soapResponse.Replace("<timestamp xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<timestamp>");
                soapResponse = soapResponse.Replace("<mode xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<mode>");
                soapResponse = soapResponse.Replace("<authToken xmlns=\"http://v5.ws.vads.lyra.com/Header/\">", "<authToken>");
                #endregion

                #region Tratar body          
                // Reduces the soap-prefixed Body to a plain element, as the serializer expects.
                soapResponse = soapResponse.Replace("<soap:Body>", "<Body>");
                soapResponse = soapResponse.Replace("</soap:Body>", "</Body>");

                // Each operation response declares its own ns2 prefix inline, and both of its tags
                // are reduced to the bare element name. Four response kinds are covered; any other
                // stays prefixed.
                soapResponse = soapResponse.Replace("<ns2:createPaymentResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<createPaymentResponse>");
                soapResponse = soapResponse.Replace("</ns2:createPaymentResponse>", "</createPaymentResponse>");
                soapResponse = soapResponse.Replace("<ns2:createTokenResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<createTokenResponse>");
                soapResponse = soapResponse.Replace("</ns2:createTokenResponse>", "</createTokenResponse>");
                soapResponse = soapResponse.Replace("<ns2:findPaymentsResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<findPaymentsResponse>");
                soapResponse = soapResponse.Replace("</ns2:findPaymentsResponse>", "</findPaymentsResponse>");
                soapResponse = soapResponse.Replace("<ns2:getPaymentDetailsResponse xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">", "<getPaymentDetailsResponse>");
                soapResponse = soapResponse.Replace("</ns2:getPaymentDetailsResponse>", "</getPaymentDetailsResponse>");
                #endregion

                // The serializer is built for Envelope itself, so the body content must map to
                // members that Envelope declares.
                XmlSerializer serializer = new XmlSerializer(typeof(Envelope));

                using (StringReader stringReader = new StringReader(soapResponse))
                {
                    // Deserialize failures, such as unexpected root elements, arrive as
                    // InvalidOperationException and are wrapped by the catch below.
                    return (Envelope)serializer.Deserialize(stringReader);
                }
            }
            catch (Exception e)
            {
                // Attaches the original response text under "response", so the raw payload travels
                // with the error.
                e.Data.Add("response", response);
                // As on the request side, wraps the error in a plain Exception rather than
                // PayZenException.
                throw new Exception("Erro ao Deserializar response payzen", e);
            }
        }

        /// <summary>
        /// Translates the service's common responseCode into an exception. 0 returns normally; each
        /// listed code throws PayZenException with a fixed Portuguese message; any other value
        /// throws the "not catalogued" message. For example, responseCode 12 throws "A transação já
        /// existe.", while 4, which has no case, reaches default.
        /// </summary>
        private void TratarRetorno(commonResponse commonResponse)
        {
            // The handled codes are sparse: 0–3, 10–16, 20–26, 30–36, 40–43, 50–56, 81, 83 and
            // 97–99.
            switch (commonResponse.responseCode)
            {
                case 0: break;
                case 1:
                    throw new PayZenException("Ação não autorizada.");
                case 2:
                    throw new PayZenException("Atributo inválido.");
                case 3:
                    throw new PayZenException("A solicitação não pôde ser processada.");
                case 10:
                    throw new PayZenException("Transação não encontrada.");
                case 11:
                    throw new PayZenException("Status da transação incorreto.");
                case 12:
                    throw new PayZenException("A transação já existe.");
                case 13:
                    throw new PayZenException("Data incorreta (o valor do atributo 'submissionDate' está distante demais da data atual).");
                case 14:
                    throw new PayZenException("Nenhuma mudança.");
                case 15:
                    throw new PayZenException("Há resultados demais.");
                case 16:
                    throw new PayZenException("A transação inicial foi recusada por um motivo que proíbe a duplicação. Pedir ao portador que pague com um outro meio de pagamento.");
                case 20:
                    throw new PayZenException("Valor inválido no atributo 'amount'.");
                case 21:
                    throw new PayZenException("Moeda inválida no atributo 'currency'.");
                case 22:
                    throw new PayZenException("Tipo de cartão desconhecido.");
                case 23:
                    throw new PayZenException("Data inválida nos atributos 'expiryMonth' e/ou 'expiryYear'.");
                case 24:
                    throw new PayZenException("O 'cvv' é obrigatório.");
                case 25:
                    throw new PayZenException("Número de contrato desconhecido.");
                case 26:
                    throw new PayZenException("O número de cartão é inválido.");
                case 30:
                    throw new PayZenException("O Token Cartão não foi encontrado.");
                case 31:
                    throw new PayZenException("Token Cartão inválido (rescindido, vazio...).");
                case 32:
                    throw new PayZenException("Atributo 'subscriptionId' não encontrado.");
                case 33:
                    throw new PayZenException("Atributo 'rrule' inválido ou assinatura já rescindida.");
                case 34:
                    throw new PayZenException("O Token Cartão já existe.");
                case 35:
                    throw new PayZenException("Criação do Token Cartão recusada.");
                case 36:
                    throw new PayZenException("Atributo 'paymentToken' tratado.");
                case 40:
                    throw new PayZenException("Atributo 'amount' não autorizado.");
                case 41:
                    throw new PayZenException("Números do cartão não encontrados.");
                case 42:
                    throw new PayZenException("Saldo do meio de pagamento insuficiente.");
                case 43:
                    throw new PayZenException("O reembolso não é autorizado para este contrato.");
                case 50:
                    throw new PayZenException("Nenhum brand encontrado.");
                case 51:
                    throw new PayZenException("Estabelecimento não afiliado.");
                case 52:
                    throw new PayZenException("Assinatura do ACS inválida.");
                case 53:
                    throw new PayZenException("Erro técnico 3DS.");
                case 54:
                    throw new PayZenException("Parâmetro 3DS incorreto.");
                case 55:
                    throw new PayZenException("3DS desativado.");
                case 56:
                    throw new PayZenException("PAN não encontrado.");
                case 81:
                    throw new PayZenException("Captura manual não compatível com esta rede.");
                case 83:
                    throw new PayZenException("Reembolso impossível para uma transação não paga.");
                case 97:
                    throw new PayZenException("Erro OneyWs.");
                case 98:
                    throw new PayZenException("Atributo RequestId inválido.");
                case 99:
                    throw new PayZenException("Erro desconhecido.");
                // Also catches negative values and any code the table above does not list.
                default: throw new PayZenException("Erro não catalogado.");
            }
        }

        /// <summary>
        /// Applies the same pattern to the paymentError of a createPayment result: 0 passes, listed
        /// codes throw PayZenException, and unlisted ones such as 56, 84, 86 or 95 fall to default.
        /// Several codes share one generic technical-problem message, so the message alone does not
        /// identify the code.
        /// </summary>
        private void TratarRetornoCreatePayment(createPaymentResponse createPaymentResponse)
        {
            // The three-level chain needs createPaymentResult and paymentResponse to be non-null.
            // Otherwise it throws NullReferenceException before any case is checked.
            switch (createPaymentResponse.createPaymentResult.paymentResponse.paymentError)
            {
                // Zero is the only value that returns without throwing.
                case 0: break; // O processamento foi um seguido de modo correto;
                case 1:
                    throw new PayZenException("A transação não foi encontrada");
                case 2:
                    throw new PayZenException("A transação não foi encontrada");
                case 3:
                    // Messages containing {0} or {1} are passed exactly as written; nothing in
                    // this method fills the placeholders.
                    throw new PayZenException("Esta ação não está autorizada para uma transação com este status {0}.");
                case 4:
                    throw new PayZenException("Esta transação não está autorizada neste contexto.");
                case 5:
                    throw new PayZenException("A transação já existe.");
                case 6:
                    throw new PayZenException("Valor de transação inválida.");
                case 7:
                    throw new PayZenException("Esta ação não for mais possível para uma transação criada nesta data.");
                case 8:
                    throw new PayZenException("A data de vencimento do cartão não autoriza esta ação.");
                case 9:
                    throw new PayZenException("CVV obrigatório para o cartão.");
                case 10:
                    throw new PayZenException("O valor do reembolso é superior ao valor inicial.");
                case 11:
                    throw new PayZenException("A soma dos reembolsos efetuados é superior ao valor inicial.");
                case 12:
                    throw new PayZenException("A duplicação de um crédito (reembolso) não for autorizado.");
                case 13:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 14:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 15:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 16:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 17:
                    throw new PayZenException("A configuração remota do contrato Aurore falhou.");
                case 18:
                    throw new PayZenException("A análise da resposta Cetelem falhou.");
                case 19:
                    throw new PayZenException("Moeda desconhecida.");
                case 20:
                    throw new PayZenException("Tipo de cartão inválido.");
                case 21:
                    throw new PayZenException("Nenhum contrato encontrado para este pagamento. Favor mudar os dados ou entrar em contato com seu gerente em caso de falhas repetidas.");
                case 22:
                    throw new PayZenException("Loja não encontrada.");
                case 23:
                    throw new PayZenException("Contrato ambíguo.");
                case 24:
                    throw new PayZenException("Contrato inválido.");
                case 25:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 26:
                    throw new PayZenException("Número de cartão inválido.");
                case 27:
                    throw new PayZenException("Número de cartão inválido.");
                case 28:
                    throw new PayZenException("Número de cartão inválido.");
                case 29:
                    throw new PayZenException("Número de cartão inválido.");
                case 30:
                    throw new PayZenException("Número de cartão inválido (Luhn)");
                case 31:
                    throw new PayZenException("Número de cartão inválido (comprimento)");
                case 32:
                    throw new PayZenException("Número de cartão inválido (não encontrado)");
                case 33:
                    throw new PayZenException("Número de cartão inválido (não encontrado)");
                case 34:
                    throw new PayZenException("Controle cartão com autorização sistemática falhou.");
                case 35:
                    throw new PayZenException("Controle e-Carte Bleue falhou.");
                case 36:
                    throw new PayZenException("A transação foi recusada pelo controle dos riscos.");
                case 37:
                    throw new PayZenException("Interrupção não gerenciada durante o pagamento.");
                case 38:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 39:
                    throw new PayZenException("A transação foi recusada pelo 3D Secure.");
                case 40:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 41:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 42:
                    throw new PayZenException("Um erro interno ocorreu durante a consulta do número de cartão.");
                case 43:
                    throw new PayZenException("Um erro interno ocorreu durante a consulta do número de cartão");
                case 44:
                    throw new PayZenException("Esta ação não é permitida para transações presenciais.");
                case 45:
                    throw new PayZenException("Moeda inválida para a modificação.");
                case 46:
                    throw new PayZenException("O valor está superior ao valor autorizado.");
                case 47:
                    throw new PayZenException("A data de apresentação desejada é posterior à data de validade da autorização.");
                case 48:
                    throw new PayZenException("A modificação requerida é inválida.");
                case 49:
                    throw new PayZenException("Definição do pagamento múltiplo inválido.");
                case 50:
                    throw new PayZenException("Loja desconhecida.");
                case 51:
                    throw new PayZenException("Taxa desconhecida.");
                case 52:
                    throw new PayZenException("O contrato acabou desde o {0}.");
                case 53:
                    throw new PayZenException("A loja {0} fechou desde o {1}.");
                case 54:
                    throw new PayZenException("Parâmetro recusado porque pode conter dados sensíveis {0}.");
                case 55:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 57:
                    throw new PayZenException("Erro na recuperação do token cartão.");
                case 58:
                    throw new PayZenException("O status do token cartão não está compatível com esta operação.");
                case 59:
                    throw new PayZenException("Erro na recuperação do token cartão.");
                case 60:
                    throw new PayZenException("Token cartão existente.");
                case 61:
                    throw new PayZenException("Token cartão inválido.");
                case 62:
                    throw new PayZenException("Criação de token cartão recusada.");
                case 63:
                    throw new PayZenException("A assinatura já existe.");
                case 64:
                    throw new PayZenException("Esta assinatura já foi cancelada.");
                case 65:
                    throw new PayZenException("Este assinatura não é válida.");
                case 66:
                    throw new PayZenException("A regra de recorrência não é válida.");
                case 67:
                    throw new PayZenException("Criação da assinatura recusada.");
                case 68:
                    throw new PayZenException("Cancelamento recusado.");
                case 69:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 70:
                    throw new PayZenException("Código país inválido.");
                case 71:
                    throw new PayZenException("Configuração do serviço web inválido.");
                case 72:
                    throw new PayZenException("Autorização recusada pela Cofinoga.");
                case 73:
                    throw new PayZenException("Autorização de 1 BRL recusada.");
                case 74:
                    throw new PayZenException("Configuração de pagamento inválida.");
                case 75:
                    throw new PayZenException("A operação foi recusada por PayPal.");
                case 76:
                    throw new PayZenException("O nome do portador não consta.");
                case 77:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 78:
                    throw new PayZenException("Identificador de transação não definido.");
                case 79:
                    throw new PayZenException("Código de transação já utilizado.");
                case 80:
                    throw new PayZenException("O código de transação venceu.");
                case 81:
                    throw new PayZenException("Conteúdo do tema config inválido.");
                case 82:
                    throw new PayZenException("O reembolso não está autorizado.");
                case 83:
                    throw new PayZenException("Valor de transação fora dos valores permitidos.");
                case 85:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 87:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 88:
                    throw new PayZenException("Reembolso impossível: após 60 dias, PayPal proíbe o reembolso das transações.");
                case 89:
                    throw new PayZenException("A modificação não for autorizada.");
                case 90:
                    throw new PayZenException("Um erro foi encontrado durante o reembolso desta transação.");
                case 91:
                    throw new PayZenException("Nenhuma opção de pagamento ativada para este contrato.");
                case 92:
                    throw new PayZenException("Um erro ocorreu durante o cálculo do canal de pagamento.");
                case 93:
                    throw new PayZenException("Um erro ocorreu durante o retorno do comprador para a página de finalização de pagamento.");
                case 94:
                    throw new PayZenException("Um erro técnico ocorreu.");
                case 96:
                    throw new PayZenException("Um erro foi encontrado durante a captura desta transação.");
                case 97:
                    throw new PayZenException("Data de apresentação esta distante demais.");
                case 98:
                    throw new PayZenException("Data de transação inválida.");
                case 99:
                    throw new PayZenException("Um erro ocorreu durante o cálculo da procedência do pagamento.");
                case 100:
                    throw new PayZenException("Falhar do controle do e-cartão comercial.");
                case 101:
                    throw new PayZenException("Recusado porque a primeira parcela foi recusada.");
                case 103:
                    throw new PayZenException("A sincronização do status da transação com o sistema externo falhou.");
                case 104:
                    throw new PayZenException("Um erro foi encontrado durante a captura desta transação.");
                case 105:
                    throw new PayZenException("Um erro de segurança foi encontrado durante o processo 3DS desta transação.");
                case 106:
                    throw new PayZenException("Moeda não adequada para este contrato e/ou esta loja.");
                case 107:
                    throw new PayZenException("O cartão associado ao token cartão não esta mais válido.");
                case 108:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 109:
                    throw new PayZenException("Prazo de espera excedido quando o comprador foi redirecionado.");
                case 110:
                    throw new PayZenException("Cartão de pagamento não adequado para este contrato.");
                case 111:
                    throw new PayZenException("Recusa de transacções sem transferência de responsabilidade");
                case 112:
                    throw new PayZenException("O cancelamento não está autorizado.");
                case 113:
                    throw new PayZenException("A duplicação não está autorizada.");
                case 115:
                    throw new PayZenException("O reembolso não está autorizado.");
                case 116:
                    throw new PayZenException("Pagamento manual não autorizado para este cartão.");
                case 118:
                    throw new PayZenException("Pagamento manual parcelado não autorizado para este cartão.");
                case 119:
                    throw new PayZenException("A data submetida é inválida.");
                case 120:
                    throw new PayZenException("A opção de pagamento da transação inicial não pode ser aplicada.");
                case 124:
                    throw new PayZenException("Cartão inativo.");
                case 125:
                    throw new PayZenException("Pagamento recusado pelo comprador.");
                case 126:
                    throw new PayZenException("Esta ação é impossível porque a sequência de pagamento não acabou.");
                case 128:
                    throw new PayZenException("Meio de pagamento inválido.");
                case 129:
                    throw new PayZenException("Código PIN inválido.");
                case 130:
                    throw new PayZenException("Saldo esgotado");
                case 131:
                    throw new PayZenException("Saldo insuficiente");
                case 136:
                    throw new PayZenException("Transações derivadas recusadas, sem transferência de responsabilidade na primeira transação.");
                case 137:
                    throw new PayZenException("A transação já existe.");
                case 138:
                    throw new PayZenException("O reembolso parcial não for permitido para esta transação.");
                case 139:
                    throw new PayZenException("Reembolso recusado.");
                case 140:
                    throw new PayZenException("Ocorreu um problema técnico durante o pagamento.");
                case 141:
                    throw new PayZenException("O analisador de risco recusou esta transação.");
                case 142:
                    throw new PayZenException("O tipo de cartão usado não é válido com o modo de pagamento solicitado.");
                case 143:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 144:
                    throw new PayZenException("Uma transação em modo produção foi marcada em modo teste pelo adquirente.");
                case 145:
                    throw new PayZenException("Uma transação em modo teste foi marcada em modo produção pelo adquirente.");
                case 146:
                    throw new PayZenException("Código sms inválido.");
                case 147:
                    throw new PayZenException("O módulo de gestão de fraudes solicitou a recusa desta transação.");
                case 148:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação. A transação não foi criada.");
                case 149:
                    throw new PayZenException("O tempo limite da sessão de pagamento acabou (caso do comprador redirecionado para o ACS e que não finaliza a autenticação 3D Secure).");
                case 150:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação. A transação não foi criada.");
                case 151:
                    throw new PayZenException("Uma transação Facily Pay não pode ser cancelada/modificada/reembolsada entre 23h30 e 5h30.");
                case 152:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 153:
                    throw new PayZenException("Ocorreu uma falha durante a chamada para o serviçoBanque Accord.");
                case 155:
                    throw new PayZenException("A transação Facily Pay não pôde ser cancelada/modificada/reembolsada: o status da transação impede realizar a ação solicitada. Lembrete sobre uma transação Facily Pay : um reembolso deve aguardar um prazo de dois dias após a captura, o prazo entre dois reembolsos é de um dia, um reembolso parcial é limitado a 20 dias, um reembolso total é limitado a 6 meses.");
                case 156:
                    throw new PayZenException("Operação não compatível.");
                case 158:
                    throw new PayZenException("Devido a um problema técnico, não podemos responder a sua solicitação.");
                case 159:
                    throw new PayZenException("O valor é inferior ao valor mínimo autorizado (mínimo={0} {1}).");
                case 160:
                    throw new PayZenException("É impossível reembolsar um transação não paga.");
                case 164:
                    throw new PayZenException("Opção de pagamento inválida.");
                case 165:
                    throw new PayZenException("O tipo de documento de identidade está presente, mas não consta seu número.");
                case 166:
                    throw new PayZenException("O número de documento de identidade está presente, mas não consta seu tipo.");
                case 167:
                    throw new PayZenException("O tipo de documento de identidade é desconhecido.");
                case 168:
                    throw new PayZenException("O número de documento de identidade é inválido.");
                case 169:
                    throw new PayZenException("Os dados específicos que devem ser enviadas ao adquirente são inválidos.");
                case 170:
                    throw new PayZenException("O pagamento adiado não é autorizado.");
                case 171:
                    throw new PayZenException("O número de meses para o pagamento adiado não é autorizado.");
                case 172:
                    throw new PayZenException("A cinemática de pagamento selecionada é inválida.");
                case 173:
                    throw new PayZenException("Erro no serviço Express Checkout de PayPal.");
                case 174:
                    throw new PayZenException("Emissor de cartão não disponível.");
                case 175:
                    throw new PayZenException("Cancelamento impossível, favor tentar um reembolso.");
                case 176:
                    throw new PayZenException("Reembolso impossível, favor tentar um cancelamento.");
                case 177:
                    throw new PayZenException("Nenhuma resposta ao pedido de autorização foi recebida dentro do prazo.");
                case 178:
                    throw new PayZenException("Cancelamento impossível, a transação já foi cancelada.");
                case 179:
                    throw new PayZenException("O status da transação é desconhecido.");
                case 182:
                    throw new PayZenException("O CPF/CNPJ do cliente é incorreto.");
                case 183:
                    throw new PayZenException("O formato do CPF/CNPJ do cliente é incorreto.");
                // Reached by every paymentError value without its own case, including negatives.
                default: throw new PayZenException("Erro não catalogado.");
            }
        }

        /// <summary>
        /// Creates a new HttpClient for a single REST call; the calling methods dispose it through
        /// using. The base address ends with a slash, so relative paths such as "V4/Order/Get" are
        /// appended after its last segment instead of replacing it.
        /// </summary>
        private HttpClient Header()
        {
            // Sets the process-wide ServicePointManager protocol to TLS 1.2 on every call. This
            // affects all later connections made through ServicePointManager in the process, not
            // only this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // No handler is passed, so the client uses the default handler for its connections.
            HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri("https://api.payzen.com.br/api-payment/"),
                
            };
            // Three minutes instead of HttpClient's 100-second default. Once exceeded, the wait
            // surfaces through .Result as an AggregateException that wraps a cancellation.
            httpClient.Timeout = TimeSpan.FromMinutes(3);
            // Cleared first, so the Accept and Authorization values set below are the only default
            // headers.
            httpClient.DefaultRequestHeaders.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json")); 
            // Basic auth is the ASCII text "shopId:password" in Base64. For example, shop id 123
            // with password abc gives "123:abc", which becomes "MTIzOmFiYw==".
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", _shopId, _password))));


            return httpClient;
        }

        #region PARSE DTO NOVO

        /// <summary>
        /// Maps the JSON charge answer to createPaymentResponse using only the first transaction.
        /// Its uuid and legacy transaction id go into paymentResponse, and the card authorization
        /// number and date go into authorizationResponse. With an empty transactions list, the
        /// result holds only an authorizationResponse whose number is string.Empty, and
        /// paymentResponse is not assigned here.
        /// </summary>
        private createPaymentResponse CreatePaymentReturnToResponse(CreatePaymentReturn createPaymentReturn)
        {
            createPaymentResponse response = new createPaymentResponse();

            // Any transactions beyond index 0 are ignored.
            if (createPaymentReturn.answer.transactions.Count > 0)
            {
                // The chains through transactionDetails.cardDetails.authorizationResponse need
                // every level present in the deserialized JSON; a missing level throws
                // NullReferenceException.
                response.createPaymentResult = new createPaymentResult() {
                    paymentResponse = new paymentResponse()
                    {
                        transactionUuid = createPaymentReturn.answer.transactions[0].uuid,
                        transactionId = createPaymentReturn.answer.transactions[0].transactionDetails.cardDetails.legacyTransId
                    },
                    authorizationResponse = new authorizationResponse
                    {
                        number = createPaymentReturn.answer.transactions[0].transactionDetails.cardDetails.authorizationResponse.authorizationNumber,
                        date = createPaymentReturn.answer.transactions[0].transactionDetails.cardDetails.authorizationResponse.authorizationDate
                    }
                };
            }
            else
                response.createPaymentResult = new createPaymentResult() { authorizationResponse = new authorizationResponse { number = string.Empty } };

            return response;
        }

        /// <summary>
        /// Copies only answer.uuid into findPaymentsResult.transactionItem.transactionUuid and
        /// drops the rest of the answer. The assignment needs findPaymentsResult and
        /// transactionItem to be non-null after construction, or it throws NullReferenceException.
        /// </summary>
        private findPaymentsResponse FindPaymentsReturnToResponse(CreatePaymentReturn createPaymentReturn)
        {
            var response = new findPaymentsResponse();

            response.findPaymentsResult.transactionItem.transactionUuid = createPaymentReturn.answer.uuid;

            return response;
        }

        /// <summary>
        /// Reads the authorization number and date from answer.transactionDetails.cardDetails into
        /// getPaymentDetailsResult.authorizationResponse. Both nested result objects must exist
        /// after construction for these assignments to succeed.
        /// </summary>
        private getPaymentDetailsResponse GetPaymentDetailsReturnToResponse(CreatePaymentReturn createPaymentReturn)
        {
            var response = new getPaymentDetailsResponse();

            response.getPaymentDetailsResult.authorizationResponse.number = createPaymentReturn.answer.transactionDetails.cardDetails.authorizationResponse.authorizationNumber;
            response.getPaymentDetailsResult.authorizationResponse.date = createPaymentReturn.answer.transactionDetails.cardDetails.authorizationResponse.authorizationDate;

            return response;
        }

        #endregion

        #endregion

        #region Public

        /// <summary>
        /// Charges a card in one request. It maps the SOAP-style createPayment into a REST
        /// CreatePaymentRoot, posts it, and accepts the answer only when the body reports SUCCESS
        /// with a CLOSED order cycle and PAID order status. An HTTP 200 that fails any of these
        /// checks throws PayZenException; a non-200 status throws a plain Exception carrying the
        /// status and raw body, so callers can tell a refusal from a request or transport error by
        /// exception type. Blocking on .Result makes the call synchronous.
        /// </summary>
        public createPaymentResponse CreatePayment(createPayment createPayment)
        {
            // The amount is sent as the ToString() of the input value, with no conversion here.
            // The currency is fixed to BRL whatever the input holds.
            CreatePaymentRoot request = new CreatePaymentRoot()
            {
                amount = createPayment.paymentRequest.amount.ToString(),
                currency = "BRL",
                orderId = createPayment.orderRequest.orderId,
                paymentForms = new System.Collections.Generic.List<PaymentForm>
                {
                    new PaymentForm()
                    {
                        // Sends a single card form holding PAN, expiry month and year as text, and
                        // the security code taken from cardRequest.
                        paymentMethodType = "CARD",
                        pan = createPayment.cardRequest.number,
                        expiryMonth = createPayment.cardRequest.expiryMonth.ToString(),
                        expiryYear = createPayment.cardRequest.expiryYear.ToString(),
                        securityCode = createPayment.cardRequest.cardSecurityCode
                    }
                },
                customer = new Customer
                {
                    email = createPayment.customerRequest.billingDetails.email,
                    billingDetails = new BillingDetails()
                    {
                        firstName = createPayment.customerRequest.billingDetails.firstName,
                        lastName = createPayment.customerRequest.billingDetails.lastName,
                        cellPhoneNumber = createPayment.customerRequest.billingDetails.cellPhoneNumber
                    },
                    ipAddress = createPayment.customerRequest.extraDetails.ipAddress
                }
            };

            // One client per call, disposed when the using block ends.
            using (HttpClient client = Header())
            {
                // The path is relative to the base address set in Header(). Blocking on .Result
                // wraps any send failure in AggregateException.
                var response = client.PostAsJsonAsync("V4.1/PCI/Charge/CreatePayment", request).Result;

                // Only status 200 counts as success; any other code, including other 2xx values,
                // takes the error branch.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The JSON body is read into CreatePaymentReturn, the same type the two lookup
                    // methods use.
                    var result = response.Content.ReadAsAsync<CreatePaymentReturn>().Result;
                    // All three checks must pass, compared case-insensitively through ToUpper. If
                    // status, orderCycle or orderStatus is missing (null), ToUpper throws
                    // NullReferenceException before the comparison.
                    if (result.status.ToUpper().Equals("SUCCESS") && result.answer.orderCycle.ToUpper().Equals("CLOSED") && result.answer.orderStatus.ToUpper().Equals("PAID"))        
                        return CreatePaymentReturnToResponse(result);
                    else
                        throw new PayZenException("Transação não autorizada");
                }
                else
                {
                    // Reads the body as raw text, so the exception shows exactly what the server
                    // sent, as in "BadRequest - " followed by that text.
                    string content = response.Content.ReadAsStringAsync().Result;
                    throw new Exception($"{response.StatusCode} - {content}");
                }
            }
        }

        /// <summary>
        /// Sends no request and returns a default-constructed createTokenResponse, so none of its
        /// content comes from the service.
        /// </summary>
        public createTokenResponse CreateToken(createToken createToken)
        {
            return new createTokenResponse();
        }

        /// <summary>
        /// Looks up an order by orderId through V4/Order/Get and returns only the answer's uuid,
        /// via FindPaymentsReturnToResponse. Unlike CreatePayment, it maps any HTTP 200 without
        /// checking the body's status field. A non-200 throws a plain Exception with the status and
        /// body text.
        /// </summary>
        public findPaymentsResponse FindPayments(findPayments findPayments)
        {
            // Only orderId is taken from queryRequest; any other query fields are not sent.
            GetOrder request = new GetOrder() { orderId = findPayments.queryRequest.orderId };

            using (HttpClient client = Header())
            {
                var response = client.PostAsJsonAsync("V4/Order/Get", request).Result;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Reads the order answer into the charge answer type; only answer.uuid is used
                    // afterwards.
                    var result = response.Content.ReadAsAsync<CreatePaymentReturn>().Result;
                    return FindPaymentsReturnToResponse(result);
                }
                else
                {
                    // The error text follows the same "status - body" shape as in CreatePayment.
                    string content = response.Content.ReadAsStringAsync().Result;
                    throw new Exception($"{response.StatusCode} - {content}");
                }
            }
        }

        /// <summary>
        /// Fetches one transaction by uuid through V4/Transaction/Get and returns its authorization
        /// number and date. Any HTTP 200 is mapped without checking the body's status field; other
        /// statuses throw a plain Exception with the status and body text.
        /// </summary>
        public getPaymentDetailsResponse GetPaymentDetails(getPaymentDetails getPaymentDetails)
        {
            GetTransaction request = new GetTransaction()
            {
                uuid = getPaymentDetails.queryRequest.uuid
            };

            using (HttpClient client = Header())
            {
                var response = client.PostAsJsonAsync("V4/Transaction/Get", request).Result;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Reads the transaction answer into CreatePaymentReturn, from which only
                    // answer.transactionDetails is read.
                    var result = response.Content.ReadAsAsync<CreatePaymentReturn>().Result;
                    return GetPaymentDetailsReturnToResponse(result);
                }
                else
                {
                    string content = response.Content.ReadAsStringAsync().Result;
                    throw new Exception($"{response.StatusCode} - {content}");
                }
            }
        }

        #endregion
    }
}
