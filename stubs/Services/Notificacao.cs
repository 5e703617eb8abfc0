// Stand-in for the device notification service: GET /notificacao/Notificacao?numeroSerial=..&mensagem=.. with header ApiKey
// -> 200 {numeroSerial, mensagem, enviada}; 401 without ApiKey; 400 without numeroSerial or a numeric mensagem.
// Every accepted notification is kept as kind "notificacao".
using System;

namespace ObroLor.Stubs
{
    public static class Notificacao
    {
        public static Resp Handle(Req r)
        {
            if (r.Method != "GET" || r.Path.ToLowerInvariant() != "notificacao") return Resp.Json(404, new { error = "unknown route" });
            if (string.IsNullOrEmpty(r.Headers["ApiKey"])) return Resp.Json(401, new { error = "ApiKey ausente" });
            string numeroSerial = r.Query["numeroSerial"];
            int mensagem;
            if (string.IsNullOrEmpty(numeroSerial) || !int.TryParse(r.Query["mensagem"], out mensagem))
                return Resp.Json(400, new { error = "numeroSerial e mensagem são obrigatórios" });
            var enviada = DateTime.Now;
            Store.Keep("notificacao", new { numeroSerial, mensagem, enviada });
            return Resp.Json(200, new { numeroSerial, mensagem, enviada });
        }
    }
}
