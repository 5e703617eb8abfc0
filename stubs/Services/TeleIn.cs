// Stand-in for TeleIn (carrier of a phone number): GET /telein/sistema/consulta_json.php?chave=..&numero=..
// -> {"Portado":0,"Operadora":<code>,"Numero":<numero>}. A mobile number (11 digits: DDD without zeros, then 9) gets its carrier
// from the digit after the 9, with codes of TeleIn/Models/Operadoras.cs: 0-1 OI 553070, 2-3 CLARO 553016, 4-5 TIM 553102,
// 6, 8 and 9 VIVO 553097, 7 NEXTEL 553066. Anything else is not found: "Numero" null.
using System.Linq;

namespace ObroLor.Stubs
{
    public static class TeleIn
    {
        static readonly int[] operadoraPorDigito = { 553070, 553070, 553016, 553016, 553102, 553102, 553097, 553066, 553097, 553097 };

        public static Resp Handle(Req r)
        {
            if (r.Method != "GET" || r.Path.ToLowerInvariant() != "sistema/consulta_json.php") return Resp.Json(404, new { error = "unknown route" });
            string numero = r.Query["numero"] ?? "";
            bool movel = numero.Length == 11 && numero.All(char.IsDigit) && numero[0] != '0' && numero[1] != '0' && numero[2] == '9';
            if (!movel) return Resp.Json(200, new { Portado = 0, Operadora = 0, Numero = (string)null });
            return Resp.Json(200, new { Portado = 0, Operadora = operadoraPorDigito[numero[3] - '0'], Numero = numero });
        }
    }
}
