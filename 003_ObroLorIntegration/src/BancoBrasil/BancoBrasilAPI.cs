/*
 * Registers collection slips with the bank's REST API and saves each one as a PDF. A caller gets a
 * prefilled Requisicao from NewRequisicao, fills in the rest and passes it to RegistrarBoleto.
 * That method gets a fresh OAuth token through ObterToken, posts the request as JSON and checks
 * the reply. It then has GravarBoleto write the PDF and puts its path in the reply. All calls
 * block on .Result, and settings are read again each time they are used.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using ObroLor.Integration.BancoBrasil.Contracts;
using ObroLor.Integration.BancoBrasil.Exceptions;
using ObroLor.Integration.BancoBrasil.Models;

namespace ObroLor.Integration.BancoBrasil
{
    public class BancoBrasilAPI : IBancoBrasilAPI
    {
        /// <summary>
        /// Each property reads AppSettings on every access. A missing key makes .ToString() throw
        /// NullReferenceException.
        /// </summary>
        private string _oauthUrl => ConfigurationManager.AppSettings["bb_oauth_url"].ToString();
        private string _url => ConfigurationManager.AppSettings["bb_restapi"].ToString();
        private string _clientId => ConfigurationManager.AppSettings["bb_client_id"].ToString();
        private string _clientSecret => ConfigurationManager.AppSettings["bb_client_secret"].ToString();
        private string _pathBoleto => ConfigurationManager.AppSettings["bb_pathBoleto"].ToString();
        /// <summary>
        /// The numeric settings are parsed on each read, so a non-numeric value throws
        /// FormatException when a request is built.
        /// </summary>
        private int _numeroConvenio => int.Parse(ConfigurationManager.AppSettings["bb_numeroConvenio"].ToString());
        private short _numeroCarteira => short.Parse(ConfigurationManager.AppSettings["bb_numeroCarteira"].ToString());
        private short _numeroVariacaoCarteira => short.Parse(ConfigurationManager.AppSettings["bb_numeroVariacaoCarteira"].ToString());

        /// <summary>
        /// The agreement's fixed fields; the caller fills dates, value, numbers and payer.
        /// </summary>
        public Requisicao NewRequisicao()
        {
            // Only the agreement, portfolio and variation numbers come from settings. The other
            // codes are literals sent unchanged on every slip.
            return new Requisicao
            {
                numeroConvenio = _numeroConvenio,
                numeroCarteira = _numeroCarteira,
                numeroVariacaoCarteira = _numeroVariacaoCarteira,
                codigoModalidadeTitulo = 1,
                codigoAceiteTitulo = "N",
                codigoTipoTitulo = 2,
                textoDescricaoTipoTitulo = "DUPLICATA",
                indicadorPermissaoRecebimentoParcial = "N",
                codigoTipoInscricaoPagador = 1,
                codigoChaveUsuario = "1",
                codigoTipoCanalSolicitacao = 5
            };
        }

        /// <summary>
        /// Returns exactly the same prefilled fields as NewRequisicao.
        /// </summary>
        public Requisicao NewRequisicaoPos()
        {
            return NewRequisicao();
        }

        public Resposta RegistrarBoleto(Requisicao requisicao)
        {
            // "boletos" is resolved against bb_restapi with standard URI rules. Without a trailing
            // slash, the base's last path segment is replaced.
            using (HttpClient client = new HttpClient { BaseAddress = new Uri(_url) })
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // A new token is requested for each registration; none is cached.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ObterToken().access_token);

                // Blocking on .Result wraps transport failures in AggregateException.
                HttpResponseMessage response = client.PostAsJsonAsync("boletos", requisicao).Result;
                string corpo = response.Content.ReadAsStringAsync().Result;
                Resposta resposta = null;
                // A body that is not JSON leaves resposta null, so the error message below falls
                // back to the status code and raw body.
                try { resposta = JsonConvert.DeserializeObject<Resposta>(corpo); } catch (JsonException) { }

                // Success needs all three: an HTTP success status, a parsed reply and
                // codigoRetornoPrograma equal to 0. For example, a 401 with an HTML body throws
                // "Erro ao registrar o boleto: 401 <html…>", while a parsed reply with its own
                // textoMensagemErro uses that text.
                if (!response.IsSuccessStatusCode || resposta == null || resposta.codigoRetornoPrograma != 0)
                    throw new BancoBrasilException(resposta?.textoMensagemErro ?? $"Erro ao registrar o boleto: {(int)response.StatusCode} {corpo}");

                // The PDF is written only after the bank has accepted the slip. If writing fails,
                // the exception still reaches the caller.
                resposta.caminhoBoleto = GravarBoleto(requisicao, resposta);
                return resposta;
            }
        }

        /// <summary>
        /// Client-credentials grant: the Basic header carries base64 of "clientId:clientSecret",
        /// and the form carries grant_type.
        /// </summary>
        private Token ObterToken()
        {
            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(_clientId + ":" + _clientSecret)));
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "client_credentials" } });

                HttpResponseMessage response = client.PostAsync(_oauthUrl, form).Result;
                // Any non-success status throws with the status code and response body.
                if (!response.IsSuccessStatusCode)
                    throw new BancoBrasilException($"Erro ao autenticar no Banco do Brasil: {(int)response.StatusCode} {response.Content.ReadAsStringAsync().Result}");

                return response.Content.ReadAsAsync<Token>().Result;
            }
        }

        /// <summary>
        /// Writes the slip as a one-page PDF (Helvetica, WinAnsi text) under bb_pathBoleto and
        /// returns its full path.
        /// </summary>
        private string GravarBoleto(Requisicao requisicao, Resposta resposta)
        {
            // The bank's title number is shown when the reply has one; otherwise the client's
            // number is used.
            var linhas = new[]
            {
                "Banco do Brasil - Boleto de cobrança",
                "Nosso número: " + (resposta.textoNumeroTituloCobrancaBb ?? requisicao.textoNumeroTituloCliente),
                "Pagador: " + requisicao.nomePagador + " - " + requisicao.numeroInscricaoPagador,
                "Emissão: " + requisicao.dataEmissaoTitulo,
                "Vencimento: " + requisicao.dataVencimentoTitulo,
                "Valor: R$ " + requisicao.valorOriginalTitulo.ToString("N2"),
                "Linha digitável: " + resposta.linhaDigitavel,
                "Código de barras: " + resposta.codigoBarraNumerico
            };

            // Text operators: 12-point F1 font, start at (50,780), 20-point leading. Each '
            // operator moves down a line before drawing, so the first line lands at y=760 and the
            // eighth at y=620. Backslashes are escaped before parentheses so the added backslashes
            // are not doubled. For example, "a(b)" becomes "a\(b\)".
            var texto = new StringBuilder("BT /F1 12 Tf 50 780 Td 20 TL");
            foreach (var linha in linhas)
                texto.Append(" (" + linha.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '");
            texto.Append(" ET");

            // The objects take numbers 1–5 in array order, which the "2 0 R", "4 0 R" and "5 0 R"
            // references depend on. /Length counts characters, which equals bytes under the
            // one-byte encoding. The page is 595×842 points (A4).
            var objetos = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + texto.Length + " >>\nstream\n" + texto + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };

            // One byte per character (Latin-1), so string positions are the xref byte offsets.
            var pdf = new StringBuilder("%PDF-1.4\n");
            // Each object's start offset is recorded before it is appended, giving the xref
            // entries for objects 1–5.
            var posicoes = new List<int>();
            for (int i = 0; i < objetos.Length; i++)
            {
                posicoes.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objetos[i]}\nendobj\n");
            }
            // The offset where the xref table begins is what startxref must point to.
            int xref = pdf.Length;
            // Entry 0 is the required free head. Every entry, including "0000000123 00000 n \n",
            // is exactly 20 bytes.
            pdf.Append($"xref\n0 {objetos.Length + 1}\n0000000000 65535 f \n");
            foreach (int posicao in posicoes)
                pdf.Append(posicao.ToString("D10") + " 00000 n \n");
            // /Size is 6: the five objects plus entry 0.
            pdf.Append($"trailer\n<< /Size {objetos.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");

            // CreateDirectory creates the folder when it is missing and does nothing when it
            // exists.
            DirectoryInfo diretorio = Directory.CreateDirectory(_pathBoleto);
            // The file is named after textoNumeroTituloCliente, so registering the same number
            // again overwrites the earlier PDF.
            string arquivo = Path.Combine(diretorio.FullName, requisicao.textoNumeroTituloCliente + ".pdf");
            // The Latin-1 encoder writes one byte per character and turns characters it cannot
            // encode into '?', which keeps the recorded offsets correct.
            File.WriteAllBytes(arquivo, Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf.ToString()));
            return arquivo;
        }
    }
}
