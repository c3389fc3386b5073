using System.Net.Http;
using System.Runtime.CompilerServices;

namespace NoahDatabaseCoreCloud.Helpers
{
    internal class ClientIP
    {
        /// <summary>
        /// Get the client IP address.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetLocalIPAddress()
        {
            // Returns null on every call. Callers must cope with having no address.
            return null;
        }
    }
}
