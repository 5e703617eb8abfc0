/*
 * Checks the token endpoint and request authorization against the seeded database. Token posts the
 * OAuth form for a given grant, client and secret, AccessToken pulls access_token out of the JSON
 * answer, and Claim reads one claim back through TokenController.LerToken. The tests cover a wrong
 * client secret or user password (400 and no token) and which claims each client's token carries.
 * They also cover Bearer checks on a routed controller, including a token whose claims were
 * altered, and the fixed header token on the last-confirm route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using ObroLor.Api;
using ObroLor.Api.Controllers;
using Xunit;
using static ObroLor.Tests.Programa;

namespace ObroLor.Tests
{
    // Needs MariaDB with db/seed.sql: client apps 1 (app, "obrolor-app"), 2 (ATM, "obrolor-atm") and 6 (POS network,
    // "obrolor-pos"), app user 1 (CPF 12345678909 / senha123), POS user 1 of agent 1 (CPF 86271383033 / pos123).
    public class ApiTests
    {
        private static HttpResponseMessage Token(HttpClient api, string grantType, string clientId, string clientSecret,
                                                 string username = null, string password = null)
        {
            var campos = new Dictionary<string, string>
            {
                ["grant_type"] = grantType, ["client_id"] = clientId, ["client_secret"] = clientSecret,
                ["username"] = username, ["password"] = password, ["session_id"] = "sessao-clearsale"
            };
            // Fields whose value is null are dropped, so a client_credentials request carries no
            // username or password. session_id is always sent and comes back as the SessionId
            // claim.
            return api.PostAsync("token", new FormUrlEncodedContent(campos.Where(c => c.Value != null))).Result;
        }

        private static string AccessToken(HttpResponseMessage resposta)
        {
            return (string)JObject.Parse(resposta.Content.ReadAsStringAsync().Result)["access_token"];
        }

        private static string Claim(string accessToken, string tipo)
        {
            // Gives null when the token lacks that claim type, which the Assert.Null checks on
            // absent claims rely on.
            return TokenController.LerToken(accessToken).Claims.FirstOrDefault(c => c.Type == tipo)?.Value;
        }

        [Fact]
        public void Token_ChecksTheClientSecret_ClientCredentialsGiveOnlyClienteId()
        {
            using (var api = Programa.Api())
            {
                // A wrong client secret gives 400 and a body without access_token.
                var errado = Token(api, "client_credentials", "2", "errado");
                Assert.Equal(HttpStatusCode.BadRequest, errado.StatusCode);
                Assert.Null(AccessToken(errado));

                var certo = Token(api, "client_credentials", "2", "obrolor-atm");
                Assert.Equal(HttpStatusCode.OK, certo.StatusCode);
                var token = AccessToken(certo);
                // Client credentials carry only the client: ClienteId is set and UsuarioId is
                // absent.
                Assert.Equal("2", Claim(token, "ClienteId"));
                Assert.Null(Claim(token, "UsuarioId"));
            }
        }

        [Fact]
        public void Token_PasswordGrant_ChecksTheAppUserPassword()
        {
            using (var api = Programa.Api())
            {
                var errada = Token(api, "password", "1", "obrolor-app", "12345678909", "errada");
                Assert.Equal(HttpStatusCode.BadRequest, errada.StatusCode);
                Assert.Null(AccessToken(errada));

                var token = AccessToken(Token(api, "password", "1", "obrolor-app", "12345678909", "senha123"));
                // UsuarioId is compared as a number here, while the POS token's UsuarioId is
                // compared as the text "1".
                Assert.Equal(1m, decimal.Parse(Claim(token, "UsuarioId")));
                Assert.Equal("1", Claim(token, "ClienteId"));
                Assert.Equal("sessao-clearsale", Claim(token, "SessionId"));
                Assert.Null(Claim(token, "AgenteId"));
            }
        }

        [Fact]
        public void Token_PosNetworkClient_ChecksThePosUserAndGivesAgenteId()
        {
            using (var api = Programa.Api())
            {
                // the app user's login is no POS user
                Assert.Equal(HttpStatusCode.BadRequest, Token(api, "password", "6", "obrolor-pos", "12345678909", "senha123").StatusCode);

                // The seeded POS user's token carries its agent as AgenteId, a claim the app
                // user's token lacks.
                var token = AccessToken(Token(api, "password", "6", "obrolor-pos", "86271383033", "pos123"));
                Assert.Equal("1", Claim(token, "UsuarioId"));
                Assert.Equal("1", Claim(token, "AgenteId"));
                Assert.Equal("6", Claim(token, "ClienteId"));
            }
        }

        [Fact]
        public void Route_PicksTheActionByName_AndAuthorizeNeedsTheBearerToken()
        {
            using (var api = Programa.Api())
            {
                // With no Authorization header the route answers 401.
                Assert.Equal(HttpStatusCode.Unauthorized, api.GetAsync("api/usuario/getparametros").Result.StatusCode);

                var token = AccessToken(Token(api, "password", "1", "obrolor-app", "12345678909", "senha123"));

                // a ticket whose claims were changed is refused
                var partes = token.Split('.');
                // The token's first dot-separated part is read as standard base64 of the JSON
                // claims. Convert.FromBase64String throws if that part is not valid base64.
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(partes[0])));
                claims["UsuarioId"] = "2";
                // Only the claims part is re-encoded, and the second part is kept as issued. The
                // 401 below shows that the altered claims are not accepted with the old second
                // part.
                var forjado = Convert.ToBase64String(Encoding.UTF8.GetBytes(claims.ToString())) + "." + partes[1];
                api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", forjado);
                Assert.Equal(HttpStatusCode.Unauthorized, api.GetAsync("api/usuario/getparametros").Result.StatusCode);

                api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // Usuario has Get(), GetParametros() and GetIPAddress() on GET without parameters
                var parametros = JObject.Parse(api.GetAsync("api/usuario/getparametros").Result.Content.ReadAsStringAsync().Result);
                // getparametros and get reach different actions with no parameters, so the last
                // path segment picks the action. The 5 and the CPF come from db/seed.sql.
                Assert.Equal(5, (int)parametros["QuantidadeCartoesCarrinho"]);
                var usuario = JObject.Parse(api.GetAsync("api/usuario/get").Result.Content.ReadAsStringAsync().Result);
                Assert.Equal("12345678909", (string)usuario["CPF"]);
            }
        }

        [Fact]
        public void GetLastConfirm_AnswersOnlyWithTheFixedToken()
        {
            using (var api = Programa.Api())
            {
                // Without the Token header the route answers 401.
                Assert.Equal(HttpStatusCode.Unauthorized, api.GetAsync("api/transacao/getlastconfirm?serialNumber=ATM-0001").Result.StatusCode);

                // Add puts the header on every later request of this client, and with the fixed
                // value the same request answers 200.
                api.DefaultRequestHeaders.Add("Token", "obrolor-monitor-7f3c9a");
                Assert.Equal(HttpStatusCode.OK, api.GetAsync("api/transacao/getlastconfirm?serialNumber=ATM-0001").Result.StatusCode);
            }
        }
    }
}
