using System.Configuration;
using Owin;
using System.Web.Http;

namespace NoahServerService
{
    /// <summary>
    /// OWIN startup class with no middleware; the REST host is started through HttpService in
    /// ServerHost instead.
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {

        }
    }
}
