// Stand-in for the outside services ObroLor calls: one HttpListener on http://127.0.0.1:9100/ with a path prefix per service
// (/zenvia/ /clearsale/ /payzen/ /telein/ /notificacao/ /bb/ /bigpag/ /prodata/) and an SMTP listener on 127.0.0.1:2525 (Smtp.cs).
// What each service is sent is kept in memory and appended to <folder>/<kind>.jsonl (folder: first argument, default <repo>/.run/stubs);
// GET /_stub/<kind> returns it as a JSON array (kinds: sms, notificacao, mail, prodata, clearsale, bb, bigpag, payzen).
// Test-only calls: POST /_stub/payzen/paid and POST /_stub/bigpag/paid[?integration_id=X] set the next payment paid.
// Usage: mono ObroLor.Stubs.Services.exe [folder]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObroLor.Stubs
{
    public class Req
    {
        public string Method, Path;
        public NameValueCollection Query, Headers;
        public byte[] Body;
        public string Text { get { return Encoding.UTF8.GetString(Body); } }

        public JObject Json()
        {
            try
            {
                return JsonConvert.DeserializeObject<JObject>(Text, new JsonSerializerSettings { FloatParseHandling = FloatParseHandling.Decimal, DateParseHandling = DateParseHandling.None });
            }
            catch (JsonException) { return null; }
        }

        public string Bearer()
        {
            string a = Headers["Authorization"];
            return a != null && a.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && a.Length > 7 ? a.Substring(7).Trim() : null;
        }

        // Basic credentials as {user, password}, or null.
        public string[] Basic()
        {
            string a = Headers["Authorization"];
            if (a == null || !a.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            try
            {
                string s = Encoding.UTF8.GetString(Convert.FromBase64String(a.Substring(6).Trim()));
                int i = s.IndexOf(':');
                return i < 0 ? null : new[] { s.Substring(0, i), s.Substring(i + 1) };
            }
            catch (FormatException) { return null; }
        }
    }

    public class Resp
    {
        public int Status;
        public string ContentType, Body;

        public static Resp Json(int status, object o)
        {
            return new Resp { Status = status, ContentType = "application/json; charset=utf-8", Body = JsonConvert.SerializeObject(o) };
        }

        public static Resp Xml(string xml)
        {
            return new Resp { Status = 200, ContentType = "application/soap+xml; charset=utf-8", Body = xml };
        }
    }

    public static class Store
    {
        public static readonly object Sync = new object();
        public static string Folder;
        static readonly Dictionary<string, JArray> kinds = new Dictionary<string, JArray>();

        public static JToken Keep(string kind, object item)
        {
            JToken t = JToken.FromObject(item);
            lock (Sync)
            {
                if (!kinds.ContainsKey(kind)) kinds[kind] = new JArray();
                kinds[kind].Add(t);
                File.AppendAllText(Path.Combine(Folder, kind + ".jsonl"), t.ToString(Formatting.None) + "\n");
            }
            return t;
        }

        public static JArray List(string kind)
        {
            lock (Sync) return kinds.ContainsKey(kind) ? (JArray)kinds[kind].DeepClone() : new JArray();
        }
    }

    public static class Program
    {
        static void Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Store.Folder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(RepoRoot(), ".run", "stubs"));
            Directory.CreateDirectory(Store.Folder);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:9100/");
            listener.Start();
            new Thread(Smtp.Run) { IsBackground = true }.Start();
            Console.WriteLine("Stand-ins on http://127.0.0.1:9100/ and smtp 127.0.0.1:2525, kept in " + Store.Folder);

            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "ObroLor.sln"))) dir = dir.Parent;
            return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
        }

        static void Serve(HttpListenerContext ctx)
        {
            Resp resp;
            string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
            try
            {
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                int slash = path.IndexOf('/');
                string service = (slash < 0 ? path : path.Substring(0, slash)).ToLowerInvariant();
                var req = new Req
                {
                    Method = ctx.Request.HttpMethod,
                    Path = slash < 0 ? "" : path.Substring(slash + 1).TrimEnd('/'),
                    Query = ctx.Request.QueryString,
                    Headers = ctx.Request.Headers,
                    Body = body
                };
                resp = Route(service, req);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                resp = Resp.Json(500, new { error = ex.Message });
            }
            Console.WriteLine("{0:HH:mm:ss} {1} /{2} -> {3}", DateTime.Now, ctx.Request.HttpMethod, path, resp.Status);
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(resp.Body ?? "");
                ctx.Response.StatusCode = resp.Status;
                ctx.Response.ContentType = resp.ContentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        static Resp Route(string service, Req r)
        {
            switch (service)
            {
                case "zenvia": return Zenvia.Handle(r);
                case "clearsale": return ClearSale.Handle(r);
                case "payzen": return PayZen.Handle(r);
                case "telein": return TeleIn.Handle(r);
                case "notificacao": return Notificacao.Handle(r);
                case "bb": return BancoBrasil.Handle(r);
                case "bigpag": return BigPag.Handle(r);
                case "prodata": return Prodata.Handle(r);
                case "_stub": return Control(r);
            }
            return Resp.Json(404, new { error = "no stand-in at /" + service });
        }

        // GET /_stub/<kind>; POST /_stub/payzen/paid; POST /_stub/bigpag/paid[?integration_id=X]
        static Resp Control(Req r)
        {
            string p = r.Path.ToLowerInvariant();
            if (r.Method == "POST" && p == "payzen/paid") return Resp.Json(200, new { paidNext = PayZen.SetPaid() });
            if (r.Method == "POST" && p == "bigpag/paid") return BigPag.SetPaid(r.Query["integration_id"]);
            if (r.Method == "GET" && p.Length > 0 && p.IndexOf('/') < 0)
                return new Resp { Status = 200, ContentType = "application/json; charset=utf-8", Body = Store.List(p).ToString(Formatting.None) };
            return Resp.Json(404, new { error = "unknown control call " + r.Method + " /_stub/" + r.Path });
        }
    }
}
