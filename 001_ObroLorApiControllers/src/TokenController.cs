using Newtonsoft.Json;
using ObroLor.Data;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http.Formatting;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    /// <summary>
    /// POST /token (form): grant_type (password ou client_credentials), username, password, client_id, client_secret
    /// e session_id (sessão do fingerprint da ClearSale). Devolve um ticket protegido com as claims que o
    /// BaseController lê: ClienteId, UsuarioId, AgenteId (rede agente) e SessionId.
    /// O ticket é "{claims em JSON, base64}.{HMAC-SHA256 com a chave "tokenChave", base64}". MachineKey.Protect não
    /// serve fora do ASP.NET no Mono: troca o sistema de configuração do processo e as AppSettings somem.
    /// </summary>
    public class TokenController : ApiController
    {
        public const decimal ClienteRedeAgente = 6;
        private const int ExpiraEmSegundos = 86400;

        [HttpPost, AllowAnonymous]
        public IHttpActionResult Post(FormDataCollection form)
        {
            var claims = new Dictionary<string, string>();

            using (var unitOfWork = new UnitOfWork())
            {
                if (form == null || !decimal.TryParse(form["client_id"], out decimal clienteId)
                    || !unitOfWork.ClienteRepository.CheckPassword(clienteId, form["client_secret"] ?? ""))
                {
                    return Content(HttpStatusCode.BadRequest, new { error = "invalid_client" });
                }

                claims["ClienteId"] = clienteId.ToString();

                if (form["grant_type"] == "password")
                {
                    string login = form["username"] ?? "", senha = form["password"] ?? "";

                    if (clienteId == ClienteRedeAgente)
                    {
                        var posUsuario = unitOfWork.PosUsuarioRepository.CheckPassword(login, senha);
                        claims["UsuarioId"] = posUsuario.UsuarioId.ToString();
                        claims["AgenteId"] = posUsuario.AgenteId.ToString();
                    }
                    else
                    {
                        claims["UsuarioId"] = unitOfWork.UsuarioRepository.CheckPassword(login, senha).UsuarioId.ToString();
                    }

                    if (claims["UsuarioId"] == "0")
                    {
                        return Content(HttpStatusCode.BadRequest, new { error = "invalid_grant", error_description = "Usuário ou senha inválidos." });
                    }
                }
                else if (form["grant_type"] != "client_credentials")
                {
                    return Content(HttpStatusCode.BadRequest, new { error = "unsupported_grant_type" });
                }
            }

            if (!string.IsNullOrEmpty(form["session_id"]))
                claims["SessionId"] = form["session_id"];

            claims["Expira"] = DateTime.UtcNow.AddSeconds(ExpiraEmSegundos).Ticks.ToString();

            var corpo = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims)));

            return Ok(new { access_token = corpo + "." + Assinar(corpo), token_type = "bearer", expires_in = ExpiraEmSegundos });
        }

        /// <summary>
        /// O principal do ticket, ou null se o ticket for inválido ou estiver expirado.
        /// </summary>
        public static ClaimsPrincipal LerToken(string token)
        {
            try
            {
                var partes = token.Split('.');
                if (partes.Length != 2 || partes[1] != Assinar(partes[0]))
                    return null;

                var claims = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(Convert.FromBase64String(partes[0])));

                if (new DateTime(long.Parse(claims["Expira"]), DateTimeKind.Utc) < DateTime.UtcNow)
                    return null;

                claims.Remove("Expira");
                return new ClaimsPrincipal(new ClaimsIdentity(claims.Select(c => new Claim(c.Key, c.Value)), "Bearer"));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Assinar(string corpo)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["tokenChave"])))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(corpo)));
        }
    }
}
