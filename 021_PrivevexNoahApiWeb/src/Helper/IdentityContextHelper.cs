/*
 * Base helper that reads request headers and turns them into an IdentityContext. GetContext parses
 * the RemoteHostID header, copies CloudWebAppVersion onto the request under the app-version
 * context key, and tags the context with the management API application name.
 * VersionAndContextHelper derives from this class to reach its protected members.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using Privevex.Noah.Common;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Helper
{
    public class IdentityContextHelper
    {
        protected const string VersionHeader = "api-version";

        /// <summary>
        /// Returns the first value when the header appears more than once, and null when the header
        /// is absent.
        /// </summary>
        protected static string GetHeaderValue(HttpRequestMessage request, string header)
        {
            string retVal = null;
            if (request.Headers.Contains(header))
            {
                retVal = request.Headers.GetValues(header).First();
            }
            return retVal;
        }

        protected static Guid GetRemoteHostID(HttpRequestMessage request)
        {
            Guid? retval = null;
            if (request.Headers.Contains("RemoteHostID"))
            {
                retval = Guid.Parse(request.Headers.GetValues("RemoteHostID").First());
            }

            return retval ?? default(Guid);
        }

        protected static IdentityContext GetContext(HttpRequestMessage request, string userName)
        {
            Guid remoteHostID = new Guid();
            if (request.Headers.Contains("RemoteHostID"))
            {
                // A missing header leaves Guid.Empty, while a value that is not a Guid makes
                // Guid.Parse throw FormatException instead of falling back.
                remoteHostID = Guid.Parse(request.Headers.GetValues("RemoteHostID").First());
            }

            // Add the app version to the request headers
            if (request.Headers.Contains("CloudWebAppVersion"))
            {
                // TryAddWithoutValidation skips header format checks and appends to any existing
                // values under the key rather than replacing them.
                request.Headers.TryAddWithoutValidation(FrameworkConstants.AppVersionContextKey,
                    request.Headers.GetValues("CloudWebAppVersion").First());
            }

            return new IdentityContext(userName, Constants.AppNameManagementAPI, remoteHostID);
        }

        private static IPAddress GetClientIp(HttpRequestMessage request = null)
        {
            HttpContextWrapper wrapper = (HttpContextWrapper)request.Properties["MS_HttpContext"];
            var ipAddress = wrapper.Request.UserHostAddress;

            return IPAddress.Parse(ipAddress);
        }
    }

}
