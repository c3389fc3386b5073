using System.Net.Http.Headers;
using System.ServiceModel.Channels;
using System.Web.Http;

namespace Privevex.Noah.NoahServerRESTApi
{
    /// <summary>
    /// Handles site configuration for Noah WEB APIs
    /// </summary>
    public static class WebApiConfig
    {
        /// <summary>
        /// Registers the Web API routes and the object mappings.
        /// </summary>
        /// <param name="config"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.MapHttpAttributeRoutes();
            // Attribute routes are mapped first, then this convention route. Because id is
            // optional, api/{controller} matches too. RegisterMappings below returns early when it
            // is called again.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            // arguments that break the model's rules are answered 400
            config.Filters.Add(new Filters.ValidateModelStateFilter());

            // register mapping configuration
            AutoMapperConfig.RegisterMappings();
        }
    }
}
