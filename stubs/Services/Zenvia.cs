// Stand-in for Zenvia (SMS): POST /zenvia/send-sms with Basic auth and {"sendSmsRequest":{from,to,schedule,msg,callbackOption,id,...}}
// -> 200 {"sendSmsResponse":{statusCode,statusDescription,detailCode,detailDescription}}.
// "00"/"000" when sent; otherwise statusCode "10" with detailCode 900 (no Basic user and password), 021 (no id),
// 010 (empty msg) or 013 ("to" not 55 + 10 or 11 digits). Every request is kept as kind "sms".
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ObroLor.Stubs
{
    public static class Zenvia
    {
        public static Resp Handle(Req r)
        {
            if (r.Method != "POST" || r.Path.ToLowerInvariant() != "send-sms") return Resp.Json(404, new { error = "unknown route" });
            JObject sms = (JObject)r.Json()?["sendSmsRequest"];
            if (sms == null) return Resp.Json(400, new { error = "sendSmsRequest missing" });

            string[] basic = r.Basic();
            string id = (string)sms["id"], to = (string)sms["to"] ?? "", msg = (string)sms["msg"];
            string detail, description;
            // Only presence is checked, so any non-empty user and password pass. The real service
            // answers with an authentication error for credentials it does not know.
            if (basic == null || basic[0] == "" || basic[1] == "") { detail = "900"; description = "Authentication error"; }
            else if (string.IsNullOrEmpty(id)) { detail = "021"; description = "'id' field is mandatory"; }
            else if (string.IsNullOrWhiteSpace(msg)) { detail = "010"; description = "Empty message content"; }
            else if (!to.StartsWith("55") || !to.All(char.IsDigit) || (to.Length != 12 && to.Length != 13)) { detail = "013"; description = "Incorrect or incomplete 'to' mobile number"; }
            else { detail = "000"; description = "Message Sent"; }
            bool ok = detail == "000";

            Store.Keep("sms", new { id, from = (string)sms["from"], to, msg, schedule = (string)sms["schedule"], user = basic?[0], detailCode = detail });
            return Resp.Json(200, new
            {
                sendSmsResponse = new
                {
                    statusCode = ok ? "00" : "10",
                    statusDescription = ok ? "Ok" : "Error",
                    detailCode = detail,
                    detailDescription = description
                }
            });
        }
    }
}
