/*
 * Adds the bearer handler for all requests, then maps "token" to TokenController.Post before the
 * generic api/{controller}/{action}/{id} route.
 */
using System.Web.Http;

namespace ObroLor.Api
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MessageHandlers.Add(new AutenticacaoBearerHandler());

            config.Routes.MapHttpRoute("Token", "token", new { controller = "Token", action = "Post" });

            config.Routes.MapHttpRoute("ActionApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
        }
    }
}
