using System.Configuration;
using Owin;
using System.Web.Http;

namespace NoahServerService
{
    /// <summary>
    /// OWIN startup of the REST listener ServerHost starts: the REST API's routes and mappings on
    /// Web API.
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            HttpConfiguration config = new HttpConfiguration();
            Privevex.Noah.NoahServerRESTApi.WebApiConfig.Register(config);
            appBuilder.UseWebApi(config);
        }
    }
}
