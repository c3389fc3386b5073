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
            // Every request yields null here, so callers must handle a missing address.
            return null;
        }

    }
}
