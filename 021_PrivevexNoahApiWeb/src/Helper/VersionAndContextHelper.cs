using System;
using System.Linq;
using System.Net.Http;
using System.Security.Authentication;
using Privevex.Noah.Common;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Helper
{
    public class VersionAndContextHelper : IdentityContextHelper
    {
        private static void AddAPIVersionHeader(HttpRequestMessage request, string remoteHostAPIVersion)
        {
            if (!request.Headers.Contains("remoteHostAPIVersion"))
            {
                request.Headers.TryAddWithoutValidation(FrameworkConstants.RHVersionContextKey, remoteHostAPIVersion);
            }
        }

        public static IdentityContext CheckVersionGetContext(HttpRequestMessage request, string userName, string callingFct)
        {
            GetContext(request,userName);

            var remoteHostAPIVersion = GetHeaderValue(request, VersionHeader);
            return CoreUtil.PublicUtil.CheckVersionGetContext(new Version(remoteHostAPIVersion), GetContext(request,userName), callingFct);
        }

        public static void CheckVersion(HttpRequestMessage request, string callingFct)
        {
            var remoteHostAPIVersion = GetHeaderValue(request, VersionHeader);
            AddAPIVersionHeader(request, remoteHostAPIVersion);
            CoreUtil.PublicUtil.CheckVersion(new Version(remoteHostAPIVersion), callingFct);
        }

        public static void CheckVersion(HttpRequestMessage request, Guid remoteHostID, string callingFct)
        {
            var remoteHostAPIVersion = GetHeaderValue(request, VersionHeader);
            AddAPIVersionHeader(request, remoteHostAPIVersion);
            CoreUtil.PublicUtil.CheckVersion(new Version(remoteHostAPIVersion), remoteHostID, callingFct);
        }

    }

}
