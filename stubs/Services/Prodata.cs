// Stand-in for the Prodata ticketing API that 004 calls through 003's ProdataApi: POST /prodata/Auth/GetToken, Card/RequestProducts,
// Recharge/RequestRechargeOrder, Recharge/ConfirmRechargeOrder, Recharge/CancelRechargeOrder; body {Consumer,Target,Token,Terminal,Message}.
// Reply: {Status,Nsu,Terminal,MessagePerformance,Return:<JSON text of the result>,Results:[],NewToken,Errors:[{Code,Desc}]}.
// Rules: GetToken needs Message.Consumer > 0 and a Password, the other routes a Token it issued; otherwise error "1".
// A card is known when its number has 13 digits (NN.TT.NNNNNNNN-D), else 10038. Its credit type is the first two digits and its
// product follows the card type (digits 3-4): 6 or 23 -> 901, 12 -> 505, others 500; values from 100 to 100000 cents.
// RequestRechargeOrder: unknown card 10038, Value < 100 -> 10007, > 100000 -> 10006; else a new HmNsu, kept as pending.
// ConfirmRechargeOrder: unknown HmNsu 33, not pending 34. CancelRechargeOrder: unknown 48, not pending 63.
// Every recharge call is kept as kind "prodata" with the order's state after it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObroLor.Stubs
{
    public static class Prodata
    {
        const int MinCentavos = 100, MaxCentavos = 100000;

        class Ordem { public int HmNsu; public string CardNumber; public int CreditType, Product, Value; public string Status; public DateTime Date; }

        static readonly HashSet<string> tokens = new HashSet<string>();
        static readonly Dictionary<int, Ordem> ordens = new Dictionary<int, Ordem>();
        // Counts from the seconds since 2024, so a restarted stand-in gives no HmNsu that an earlier run gave.
        static int ultimoNsu = (int)(DateTime.UtcNow - new DateTime(2024, 1, 1)).TotalSeconds;

        public static Resp Handle(Req r)
        {
            JObject req = r.Json();
            if (r.Method != "POST" || req == null) return Resp.Json(400, new { error = "POST a JSON body" });
            JObject msg = req["Message"] as JObject ?? new JObject();
            string route = r.Path.ToLowerInvariant();

            lock (Store.Sync)
            {
                if (route == "auth/gettoken")
                {
                    if (((int?)msg["Consumer"] ?? 0) <= 0 || string.IsNullOrEmpty((string)msg["Password"]))
                        return Erro("1", "Consumer ou senha inválidos");
                    string token = Guid.NewGuid().ToString("N");
                    tokens.Add(token);
                    return Ok(new { Token = token });
                }
                if (!tokens.Contains((string)req["Token"] ?? "")) return Erro("1", "Token inválido");

                switch (route)
                {
                    case "card/requestproducts":
                        {
                            string card = (string)msg["CardNumber"];
                            if (!Conhecido(card)) return Erro("10038", "Cartão inexistente");
                            return Ok(new
                            {
                                CreditTypes = new[] { new { Code = TipoCredito(card), Description = "Crédito " + TipoCredito(card), Products = new[] {
                                    new { Code = Produto(card), Description = "Produto " + Produto(card), MaximumQuantity = MaxCentavos, MinimumQuantity = MinCentavos, UnitValue = 1, IsQuotaProduct = false } } } }
                            });
                        }
                    case "recharge/requestrechargeorder":
                        {
                            var o = new Ordem { CardNumber = (string)msg["CardNumber"], CreditType = (int?)msg["CreditType"] ?? 0, Product = (int?)msg["Product"] ?? 0, Value = (int?)msg["Value"] ?? 0, Date = DateTime.Now };
                            if (!Conhecido(o.CardNumber)) return Guardar(r.Path, o, Erro("10038", "Cartão inexistente"));
                            if (o.Value < MinCentavos) return Guardar(r.Path, o, Erro("10007", "Valor menor que o mínimo permitido"));
                            if (o.Value > MaxCentavos) return Guardar(r.Path, o, Erro("10006", "Valor maior que o máximo permitido"));
                            o.HmNsu = ++ultimoNsu;
                            o.Status = "PENDENTE";
                            ordens[o.HmNsu] = o;
                            return Guardar(r.Path, o, Ok(new { o.Date, Status = 0, o.HmNsu }));
                        }
                    case "recharge/confirmrechargeorder":
                    case "recharge/cancelrechargeorder":
                        {
                            bool confirmar = route == "recharge/confirmrechargeorder";
                            int hmNsu = (int?)msg["HmNsu"] ?? 0;
                            Ordem o;
                            if (!ordens.TryGetValue(hmNsu, out o))
                                return Guardar(r.Path, new Ordem { HmNsu = hmNsu }, Erro(confirmar ? "33" : "48", "Não existe solicitação de recarga " + hmNsu));
                            if (o.Status != "PENDENTE")
                                return Guardar(r.Path, o, Erro(confirmar ? "34" : "63", "Solicitação de recarga " + hmNsu + " está " + o.Status));
                            o.Status = confirmar ? "CONFIRMADA" : "CANCELADA";
                            o.Date = DateTime.Now;
                            return Guardar(r.Path, o, confirmar ? Ok(new { o.Date, Status = 0 }) : Ok(new { }));
                        }
                }
            }
            return Resp.Json(404, new { error = "unknown route" });
        }

        static bool Conhecido(string card)
        {
            return card != null && card.Count(char.IsDigit) == 13 && card.All(c => char.IsDigit(c) || c == '.' || c == '-');
        }

        static string Digitos(string card) { return new string(card.Where(char.IsDigit).ToArray()); }
        static int TipoCredito(string card) { return int.Parse(Digitos(card).Substring(0, 2)); }

        static int Produto(string card)
        {
            int tipo = int.Parse(Digitos(card).Substring(2, 2));
            return tipo == 6 || tipo == 23 ? 901 : tipo == 12 ? 505 : 500;
        }

        static Resp Guardar(string route, Ordem o, Resp resp)
        {
            JArray errors = (JArray)JObject.Parse(resp.Body)["Errors"];
            Store.Keep("prodata", new { route, o.HmNsu, o.CardNumber, o.CreditType, o.Product, o.Value, o.Status, Error = errors.Count > 0 ? (string)errors[0]["Code"] : null });
            return resp;
        }

        static Resp Ok(object result) { return Reply(JsonConvert.SerializeObject(result), new object[0]); }
        static Resp Erro(string code, string desc) { return Reply(null, new[] { new { Code = code, Desc = desc } }); }

        static Resp Reply(string ret, object[] errors)
        {
            return Resp.Json(200, new { Status = errors.Length == 0 ? "OK" : "ERROR", Nsu = ++ultimoNsu, Terminal = 0, MessagePerformance = 0, Return = ret, Results = new string[0], NewToken = (string)null, Errors = errors });
        }
    }
}
