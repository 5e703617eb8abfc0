// Stand-in for ClearSale (anti-fraud): POST /clearsale/authenticate {username,password} -> {"Token":..,"ExpirationDate":..}
// (401 without both); POST /clearsale/orders (Bearer token from authenticate, else 401) with a RequestOrder
// -> 200 {"packageID":..,"orders":[{"code","status","score"}]}, code echoed from the request.
// Rule: an order whose totalValue is R$ 1.000,00 or more is rejected with status "RPA" (score 99.99);
// any other order is approved, status "APA", score = totalValue / 20 (two decimals).
// An order without code or totalValue -> 400. Every order is kept as kind "clearsale".
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObroLor.Stubs
{
    public static class ClearSale
    {
        static readonly HashSet<string> tokens = new HashSet<string>();

        public static Resp Handle(Req r)
        {
            string route = r.Path.ToLowerInvariant();
            JObject body = r.Json();
            if (r.Method == "POST" && route == "authenticate")
            {
                if (string.IsNullOrEmpty((string)body?["username"]) || string.IsNullOrEmpty((string)body?["password"]))
                    return Resp.Json(401, new { Message = "Usuário ou senha inválidos." });
                string token = Guid.NewGuid().ToString("N");
                lock (Store.Sync) tokens.Add(token);
                return Resp.Json(200, new { Token = token, ExpirationDate = DateTime.UtcNow.AddHours(1) });
            }
            if (r.Method == "POST" && route == "orders")
            {
                string bearer = r.Bearer();
                lock (Store.Sync)
                    if (bearer == null || !tokens.Contains(bearer)) return Resp.Json(401, new { Message = "Token inválido." });
                string code = (string)body?["code"];
                decimal? total = (decimal?)body?["totalValue"];
                if (string.IsNullOrEmpty(code) || total == null) return Resp.Json(400, new { Message = "code e totalValue são obrigatórios." });

                bool reject = total.Value >= 1000m;
                string status = reject ? "RPA" : "APA";
                decimal score = reject ? 99.99m : Math.Min(99.99m, Math.Round(total.Value / 20m, 2));
                JArray payments = body["payments"] as JArray;
                JToken card = payments != null && payments.Count > 0 ? payments[0]["card"] : null;
                Store.Keep("clearsale", new
                {
                    code,
                    sessionID = (string)body["sessionID"],
                    totalValue = total,
                    document = (string)body["billing"]?["primaryDocument"],
                    name = (string)body["billing"]?["name"],
                    cardOwner = (string)card?["ownerName"],
                    cardBin = (string)card?["bin"],
                    cardEnd = (string)card?["end"],
                    status,
                    score
                });
                return Resp.Json(200, new { packageID = Guid.NewGuid().ToString(), orders = new[] { new { code, status, score } } });
            }
            return Resp.Json(404, new { Message = "unknown route" });
        }
    }
}
