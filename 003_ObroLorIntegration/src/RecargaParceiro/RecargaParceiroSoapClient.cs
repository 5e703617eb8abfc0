/*
 * SOAP client. Each public method passes its operation name and alternating name/value pairs to
 * Chamar, which posts them synchronously and maps the reply back by reflection. Pair order is the
 * element order inside the request body. A SOAP fault, or any error reply that still has a body,
 * becomes an Exception with the fault text.
 */
using ObroLor.Integration.ObroLorWsdl;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using ConsultarSaldo_Ret = ObroLor.Integration.RecargaParceiro.Models.ConsultarSaldo_Ret;
using ConsultarSaldoCPF_Ret = ObroLor.Integration.RecargaParceiro.Models.ConsultarSaldoCpf_Ret;

namespace ObroLor.Integration.RecargaParceiro
{
    /// <summary>
    /// SOAP 1.1 client of the partner service RecargaParceiro.asmx (004, document/literal wrapped), at the
    /// address of the setting RecargaParceiroUrl. A parameter given as null is left out of the request.
    /// </summary>
    public class RecargaParceiroSoapClient
    {
        /// <summary>
        /// Used both for element names and for the SOAPAction header, which is built as the
        /// namespace plus "/" plus the operation.
        /// </summary>
        private static readonly XNamespace Ns = "http://www.transporte.example/recargaoffline";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        /// <summary>
        /// Needed only to spot xsi:nil="true" on result fields.
        /// </summary>
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// dataHora is always sent; a null canal leaves that element out.
        /// </summary>
        public ValidarRecarga_Ret ValidarRecarga(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, int? canal)
        {
            return Chamar<ValidarRecarga_Ret>("ValidarRecarga", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "numeroCartao", numeroCartao, "canal", canal);
        }

        /// <summary>
        /// numeroIntCartao is sent through XmlConvert, so a decimal such as 123m is written as
        /// "123".
        /// </summary>
        public ValidarRecarga2_Ret ValidarRecarga2(string usuario, string senha, string uuid, DateTime dataHora, decimal numeroIntCartao, int? canal)
        {
            return Chamar<ValidarRecarga2_Ret>("ValidarRecarga2", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "numeroIntCartao", numeroIntCartao, "canal", canal);
        }

        public RealizarRecarga_Ret RealizarRecarga(string usuario, string senha, string uuid, DateTime dataHora, decimal valorRecarga, string numeroCartao, int? canal)
        {
            return Chamar<RealizarRecarga_Ret>("RealizarRecarga", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "valorRecarga", valorRecarga, "numeroCartao", numeroCartao, "canal", canal);
        }

        /// <summary>
        /// canal and dinheiro are non-nullable, so both are always sent. The reply type is the same
        /// as RealizarRecarga's.
        /// </summary>
        public RealizarRecarga_Ret RealizarRecarga2(string usuario, string senha, string uuid, DateTime dataHora, decimal valorRecarga, string numeroCartao, int canal, int dinheiro)
        {
            return Chamar<RealizarRecarga_Ret>("RealizarRecarga2", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "valorRecarga", valorRecarga, "numeroCartao", numeroCartao, "canal", canal, "dinheiro", dinheiro);
        }

        /// <summary>
        /// acao is omitted when null, but motivoCancelar is always sent.
        /// </summary>
        public ConfirmarRecarga_Ret ConfirmarRecarga(string usuario, string senha, string uuid, DateTime dataHora, int? acao, int motivoCancelar)
        {
            return Chamar<ConfirmarRecarga_Ret>("ConfirmarRecarga", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "acao", acao, "motivoCancelar", motivoCancelar);
        }

        /// <summary>
        /// The using aliases make both balance methods return the RecargaParceiro.Models types, not
        /// the ObroLorWsdl ones.
        /// </summary>
        public ConsultarSaldo_Ret ConsultarSaldo(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, int idAplicacao, int? canal)
        {
            return Chamar<ConsultarSaldo_Ret>("ConsultarSaldo", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "numeroCartao", numeroCartao, "idAplicacao", idAplicacao, "canal", canal);
        }

        public ConsultarSaldoCPF_Ret ConsultarSaldoCPF(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, string cpf, int? canal)
        {
            return Chamar<ConsultarSaldoCPF_Ret>("ConsultarSaldoCPF", "usuario", usuario, "senha", senha, "uuid", uuid, "dataHora", dataHora,
                "numeroCartao", numeroCartao, "cpf", cpf, "canal", canal);
        }

        /// <summary>
        /// Posts the operation with its parameters (name, value, ...) in order and fills T from the children of
        /// the operation's Result element by name; a SOAP fault is thrown with its faultstring.
        /// </summary>
        private T Chamar<T>(string operacao, params object[] parametros) where T : new()
        {
            // The body's root element is the operation name in Ns.
            var corpo = new XElement(Ns + operacao);
            // Reads the array as name, value, name, value and so on. An odd length throws
            // IndexOutOfRangeException. For example, ("canal", null) adds nothing.
            for (int i = 0; i < parametros.Length; i += 2)
            {
                // Only null is skipped; an empty string is still sent as an empty element.
                if (parametros[i + 1] != null)
                    corpo.Add(new XElement(Ns + (string)parametros[i], Texto(parametros[i + 1])));
            }

            // A new request is made on every call. A missing RecargaParceiroUrl setting makes
            // WebRequest.Create throw.
            var request = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["RecargaParceiroUrl"]);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // SOAP 1.1 requires the action in double quotes.
            request.Headers.Add("SOAPAction", "\"" + Ns.NamespaceName + "/" + operacao + "\"");
            using (var stream = request.GetRequestStream())
                new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body", corpo))).Save(stream);

            XDocument resposta;
            try
            {
                // GetResponse throws WebException for non-success statuses, including the 500 a
                // SOAP fault usually comes with.
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                    resposta = XDocument.Load(stream);
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Reached only when the server sent a response. Errors with no response, such as
                // timeouts, propagate unchanged. A non-XML error body makes Load throw
                // XmlException instead.
                using (var stream = ex.Response.GetResponseStream())
                {
                    var falha = XDocument.Load(stream).Descendants("faultstring").FirstOrDefault();
                    // faultstring has no namespace in SOAP 1.1. If it is absent, the WebException
                    // message is used, and the original is kept as the inner exception.
                    throw new Exception(falha != null ? falha.Value : ex.Message, ex);
                }
            }

            var retorno = new T();
            // Looks for the element named operation + "Result", such as "ValidarRecarga2Result".
            // Single throws if it is missing or appears more than once.
            foreach (var campo in resposta.Descendants(Ns + operacao + "Result").Single().Elements())
            {
                // GetProperty matches the element name exactly and case-sensitively. Elements with
                // no matching property are ignored.
                var propriedade = typeof(T).GetProperty(campo.Name.LocalName);
                // Nil fields are skipped, so the property keeps its default.
                if (propriedade == null || (string)campo.Attribute(Xsi + "nil") == "true")
                    continue;
                // Unwraps nullable types, so int? converts as int.
                var tipo = Nullable.GetUnderlyingType(propriedade.PropertyType) ?? propriedade.PropertyType;
                // Dates are read as local time. Everything else goes through ChangeType with
                // invariant culture, so "12.50" becomes 12.50m.
                propriedade.SetValue(retorno, tipo == typeof(DateTime)
                    ? XmlConvert.ToDateTime(campo.Value, XmlDateTimeSerializationMode.Local)
                    : Convert.ChangeType(campo.Value, tipo, CultureInfo.InvariantCulture));
            }
            return retorno;
        }

        /// <summary>
        /// A Local DateTime is written with its offset, a Utc one with "Z" and an Unspecified one
        /// with no zone. Decimals are written invariantly without an exponent, so 10.5m becomes
        /// "10.5". Other values such as 3 become "3".
        /// </summary>
        private static string Texto(object valor)
        {
            if (valor is DateTime data)
                return XmlConvert.ToString(data, XmlDateTimeSerializationMode.RoundtripKind);
            if (valor is decimal numero)
                return XmlConvert.ToString(numero);
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }
    }
}
