/*
 * Checks a Bearer ticket on every request and, if it is valid, sets the caller's principal before
 * the request goes on. A request with no header, another scheme or a bad ticket is not rejected
 * here; it simply stays anonymous.
 */
using ObroLor.Api.Controllers;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace ObroLor.Api
{
    /// <summary>
    /// Troca "Authorization: Bearer {ticket do /token}" pelo principal com as claims do ticket.
    /// </summary>
    public class AutenticacaoBearerHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var autorizacao = request.Headers.Authorization;

            if (autorizacao != null && string.Equals(autorizacao.Scheme, "Bearer", StringComparison.OrdinalIgnoreCase))
            {
                // LerToken returns null when the signature does not match, the ticket has expired
                // or it cannot be read.
                var principal = TokenController.LerToken(autorizacao.Parameter);

                if (principal != null)
                {
                    // The principal is set in all three places so that thread-based code, Web API
                    // and ASP.NET all see the same user. HttpContext.Current is null when not
                    // hosted by ASP.NET.
                    Thread.CurrentPrincipal = principal;
                    request.GetRequestContext().Principal = principal;
                    if (HttpContext.Current != null)
                        HttpContext.Current.User = principal;
                }
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
