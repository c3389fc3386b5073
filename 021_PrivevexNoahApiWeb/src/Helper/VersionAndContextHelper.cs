/*
 * Validates the api-version request header and, for controller actions, turns the request into an
 * IdentityContext. CheckVersionGetContext parses the header, builds the context through the
 * inherited helpers, and hands both to CoreUtil.PublicUtil. The CheckVersion overloads first copy
 * the header value onto the request under the remote-host version key and then check it. Parse
 * failures and NotSupportedException from CheckVersionGetContext both surface as 400 Bad Request.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Web.Http;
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

        /// <summary>
        /// A missing or malformed api-version header is answered with 400 Bad Request.
        /// </summary>
        private static Version GetVersion(HttpRequestMessage request, string remoteHostAPIVersion)
        {
            Version version;
            // Version.TryParse returns false for null, so a missing header also takes this path. A
            // value such as "1", which lacks a minor part, fails too, while "1.7" parses to major
            // 1, minor 7.
            if (!Version.TryParse(remoteHostAPIVersion, out version))
            {
                throw new HttpResponseException(request.CreateErrorResponse(HttpStatusCode.BadRequest, "The " + VersionHeader + " header must name the API version"));
            }
            return version;
        }

        public static IdentityContext CheckVersionGetContext(HttpRequestMessage request, string userName, string callingFct)
        {
            var remoteHostAPIVersion = GetHeaderValue(request, VersionHeader);
            try
            {
                // Arguments are evaluated left to right, so a bad api-version is rejected before
                // GetContext parses RemoteHostID. The HttpResponseException from GetVersion is not
                // a NotSupportedException, so it passes through the catch unchanged.
                return CoreUtil.PublicUtil.CheckVersionGetContext(GetVersion(request, remoteHostAPIVersion), GetContext(request,userName), callingFct);
            }
            catch (NotSupportedException e)
            {
                // A version this host does not serve is the caller's error as well.
                throw new HttpResponseException(request.CreateErrorResponse(HttpStatusCode.BadRequest, e.Message));
            }
        }

        public static void CheckVersion(HttpRequestMessage request, string callingFct)
        {
            var remoteHostAPIVersion = GetHeaderValue(request, VersionHeader);
            AddAPIVersionHeader(request, remoteHostAPIVersion);
            CoreUtil.PublicUtil.CheckVersion(GetVersion(request, remoteHostAPIVersion), callingFct);
        }

        public static void CheckVersion(HttpRequestMessage request, Guid remoteHostID, string callingFct)
        {
            var remoteHostAPIVersion = GetHeaderValue(request, VersionHeader);
            AddAPIVersionHeader(request, remoteHostAPIVersion);
            CoreUtil.PublicUtil.CheckVersion(GetVersion(request, remoteHostAPIVersion), remoteHostID, callingFct);
        }

    }

}
