using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Web;

namespace Privevex.Noah.NoahServerRESTApi.Helpers
{
    public static class ClientIP
    {
        /// <summary>
        /// NoInlining keeps this method as its own call, never folded into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetClientIP(HttpRequestMessage request)
        {
            // The self-host hands the caller's address in the OWIN context; without one there is none.
            object context;
            return request.Properties.TryGetValue("MS_OwinContext", out context) ? ((Microsoft.Owin.OwinContext)context).Request.RemoteIpAddress : null;
        }

    }
}
