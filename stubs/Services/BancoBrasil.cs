// Stand-in for Banco do Brasil's boleto registration API (client: 003 BancoBrasil.BancoBrasilAPI):
// POST /bb/oauth/token with Basic client_id:client_secret and form grant_type=client_credentials -> {access_token, token_type:"Bearer", expires_in:600}
// (no Basic -> 401, another grant_type -> 400). POST /bb/boletos with Bearer <access_token> (else 401) and a JSON Requisicao
// -> 201 Resposta with codigoRetornoPrograma 0, codigoBarraNumerico (44 digits) and linhaDigitavel (47 digits) by the FEBRABAN layout:
// bank 001, currency 9, check digit (mod 11), due-date factor (days since 1997-10-07, 1000 again after 9999), value in cents (10 digits),
// free field "000000" + nosso número (last 17 digits of textoNumeroTituloCliente) + carteira (2 digits).
// Missing numeroConvenio, valorOriginalTitulo <= 0, payer CPF/CNPJ not 11/14 digits, no textoNumeroTituloCliente or a due date not
// dd.MM.yyyy -> 400 Resposta with codigoRetornoPrograma 1 and textoMensagemErro. Every registered boleto is kept as kind "bb".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ObroLor.Stubs
{
    public static class BancoBrasil
    {
        static readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();

        public static Resp Handle(Req r)
        {
            string route = r.Path.ToLowerInvariant();
            if (r.Method == "POST" && route == "oauth/token") return Token(r);
            if (r.Method == "POST" && route == "boletos") return Registrar(r);
            return Resp.Json(404, new { error = "unknown route" });
        }

        static Resp Token(Req r)
        {
            string[] basic = r.Basic();
            if (basic == null || basic[0] == "" || basic[1] == "") return Resp.Json(401, new { error = "invalid_client" });
            if (HttpUtility.ParseQueryString(r.Text)["grant_type"] != "client_credentials") return Resp.Json(400, new { error = "unsupported_grant_type" });
            string token = Guid.NewGuid().ToString("N");
            lock (Store.Sync) tokens[token] = DateTime.UtcNow.AddSeconds(600);
            return Resp.Json(200, new { access_token = token, token_type = "Bearer", expires_in = 600 });
        }

        static Resp Registrar(Req r)
        {
            string bearer = r.Bearer();
            DateTime validade;
            lock (Store.Sync)
                if (bearer == null || !tokens.TryGetValue(bearer, out validade) || validade < DateTime.UtcNow)
                    return Resp.Json(401, new { error = "invalid_token" });

            JObject q = r.Json();
            if (q == null) return Erro("Corpo da requisição não é JSON.");
            int convenio = (int?)q["numeroConvenio"] ?? 0;
            decimal valor = (decimal?)q["valorOriginalTitulo"] ?? 0m;
            string pagador = Digitos((string)q["numeroInscricaoPagador"]);
            string titulo = Digitos((string)q["textoNumeroTituloCliente"]);
            DateTime vencimento;
            if (convenio <= 0) return Erro("Número do convênio não informado.");
            if (valor <= 0) return Erro("Valor original do título deve ser maior que zero.");
            if (pagador.Length != 11 && pagador.Length != 14) return Erro("CPF/CNPJ do pagador inválido.");
            if (titulo.Length == 0) return Erro("Número do título do cliente não informado.");
            if (!DateTime.TryParseExact((string)q["dataVencimentoTitulo"], "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out vencimento))
                return Erro("Data de vencimento inválida (dd.mm.aaaa).");

            string nossoNumero = titulo.Length > 17 ? titulo.Substring(titulo.Length - 17) : titulo.PadLeft(17, '0');
            int carteira = (int?)q["numeroCarteira"] ?? 0;
            string campoLivre = "000000" + nossoNumero + (carteira % 100).ToString("D2");
            int dias = (int)(vencimento - new DateTime(1997, 10, 7)).TotalDays;
            string fator = (dias < 10000 ? dias : (dias - 1000) % 9000 + 1000).ToString("D4");
            string valorCampo = ((long)Math.Round(valor * 100)).ToString("D10");
            string semDv = "0019" + fator + valorCampo + campoLivre;
            string codigoBarras = semDv.Substring(0, 4) + Modulo11(semDv) + semDv.Substring(4);
            string c1 = "0019" + campoLivre.Substring(0, 5), c2 = campoLivre.Substring(5, 10), c3 = campoLivre.Substring(15, 10);
            string linha = c1 + Modulo10(c1) + c2 + Modulo10(c2) + c3 + Modulo10(c3) + codigoBarras[4] + fator + valorCampo;

            Store.Keep("bb", new
            {
                numeroConvenio = convenio,
                textoNumeroTituloCliente = (string)q["textoNumeroTituloCliente"],
                valorOriginalTitulo = valor,
                dataVencimentoTitulo = (string)q["dataVencimentoTitulo"],
                numeroInscricaoPagador = pagador,
                nomePagador = (string)q["nomePagador"],
                linhaDigitavel = linha,
                codigoBarraNumerico = codigoBarras
            });
            return Resp.Json(201, new
            {
                codigoRetornoPrograma = 0,
                textoNumeroTituloCobrancaBb = (string)q["textoNumeroTituloCliente"],
                numeroCarteiraCobranca = carteira.ToString(),
                numeroVariacaoCarteiraCobranca = ((int?)q["numeroVariacaoCarteira"] ?? 0).ToString(),
                codigoCliente = convenio.ToString(),
                numeroContratoCobranca = convenio.ToString(),
                linhaDigitavel = linha,
                codigoBarraNumerico = codigoBarras
            });
        }

        static Resp Erro(string mensagem)
        {
            return Resp.Json(400, new { siglaSistemaMensagem = "CBR", codigoRetornoPrograma = 1, nomeProgramaErro = "REGISTRO", textoMensagemErro = mensagem, codigoTipoRetornoPrograma = "1" });
        }

        static string Digitos(string s)
        {
            return new string((s ?? "").Where(char.IsDigit).ToArray());
        }

        // Check digit of the 44-digit barcode: weights 2..9 from the right; 0, 10 and 11 become 1.
        static int Modulo11(string s)
        {
            int soma = 0;
            for (int i = 0; i < s.Length; i++) soma += (s[s.Length - 1 - i] - '0') * (2 + i % 8);
            int dv = 11 - soma % 11;
            return dv == 0 || dv == 10 || dv == 11 ? 1 : dv;
        }

        // Check digit of a field of the linha digitável: weights 2,1,2,1... from the right, products' digits summed.
        static int Modulo10(string s)
        {
            int soma = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int p = (s[s.Length - 1 - i] - '0') * (i % 2 == 0 ? 2 : 1);
                soma += p / 10 + p % 10;
            }
            return (10 - soma % 10) % 10;
        }
    }
}
