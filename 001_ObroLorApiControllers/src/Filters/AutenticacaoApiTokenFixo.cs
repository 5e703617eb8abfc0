/*
 * Answers 401 "Token inválido." unless the first "Token" header value exactly matches the
 * apiTokenFixo setting.
 */
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ObroLor.Api.Filters
{
    /// <summary>
    /// Aceita a requisição só quando o cabeçalho "Token" traz o token fixo da configuração "apiTokenFixo".
    /// </summary>
    public class AutenticacaoApiTokenFixo : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            // If the setting is missing or empty, every request is rejected.
            var tokenFixo = ConfigurationManager.AppSettings["apiTokenFixo"];

            // The != comparison is ordinal and case-sensitive, and only the first header value
            // counts.
            if (string.IsNullOrEmpty(tokenFixo)
                || !actionContext.Request.Headers.TryGetValues("Token", out var valores)
                || valores.FirstOrDefault() != tokenFixo)
            {
                // Setting Response here ends the pipeline, so the action never runs.
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized, "Token inválido.");
            }
        }
    }
}
