/*
 * Test helpers that drive the web API in memory through the same route setup as the site, reach
 * the test MySQL database directly, and read back what a local HTTP service on port 9100 recorded.
 * Api builds a client whose requests pass through Liberar into an in-memory HttpServer. Enviar
 * sends JSON through that client, and Sql and Guardados give access to the database and the
 * recorded calls.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObroLor.Api;

namespace ObroLor.Tests
{
    // What the job tests share: the API as WebApiConfig joins it (in-process), the database and what the stand-ins were sent.
    public static class Programa
    {
        public const string Conexao = "Server=127.0.0.1;Port=3307;Database=OBROLOR;User ID=obrolor;Password=obrolor";

        public static HttpClient Api()
        {
            // Error details are always included, so a failing controller returns its exception
            // text in the body that Enviar parses.
            var config = new HttpConfiguration { IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always };
            WebApiConfig.Register(config);
            // Each call builds a fresh configuration and server, and no socket is opened; the base
            // address only lets tests pass relative URLs.
            return new HttpClient(new Liberar(new HttpServer(config))) { BaseAddress = new Uri("http://localhost/") };
        }

        // As the web host does at the end of a request: the body is written, then the controller and its connection are disposed.
        private class Liberar : DelegatingHandler
        {
            public Liberar(HttpMessageHandler servidor) : base(servidor) { }

            protected override async System.Threading.Tasks.Task<HttpResponseMessage> SendAsync(HttpRequestMessage pedido, System.Threading.CancellationToken cancelamento)
            {
                var resposta = await base.SendAsync(pedido, cancelamento);
                // The body is buffered before disposal so the response stays readable after the
                // controller's resources are released.
                if (resposta.Content != null) await resposta.Content.LoadIntoBufferAsync();
                pedido.DisposeRequestResources();
                return resposta;
            }
        }

        public static JToken Enviar(HttpClient api, HttpMethod metodo, string url, object corpo = null)
        {
            var pedido = new HttpRequestMessage(metodo, url);
            if (corpo != null)
                pedido.Content = new StringContent(JsonConvert.SerializeObject(corpo), Encoding.UTF8, "application/json");
            // The call blocks on the task and does not check the status code, so error bodies come
            // back like any other.
            var texto = api.SendAsync(pedido).Result.Content.ReadAsStringAsync().Result;
            // An empty body, as with a 204 response, yields null instead of a parse error.
            return string.IsNullOrEmpty(texto) ? null : JToken.Parse(texto);
        }

        public static object Sql(string comando, params object[] valores)
        {
            using (var conexao = new MySqlConnection(Conexao))
            using (var sql = new MySqlCommand(comando, conexao))
            {
                // Values bind by position as @p0, @p1 and so on; for example, Sql("SELECT NOME
                // FROM T WHERE ID=@p0", 5) binds 5 to @p0.
                for (int i = 0; i < valores.Length; i++) sql.Parameters.AddWithValue("@p" + i, valores[i]);
                conexao.Open();
                // Only the first column of the first row is returned, so a query with no rows
                // gives null.
                return sql.ExecuteScalar();
            }
        }

        public static JArray Guardados(string tipo)
        {
            using (var cliente = new HttpClient())
                return JArray.Parse(cliente.GetStringAsync("http://127.0.0.1:9100/_stub/" + tipo).Result);
        }
    }
}
