/*
 * Keeps the authorization server address, resource server address and token path as static fields.
 * They are read from the shared ServerSettings instance when the type is first used, so every
 * instance shares them.
 */
using System;
using CoreUtil;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using log4net;
using NoahServerPublic.Model;

namespace NoahServerCloudProvisioning
{
    public class ResourceServerConnectionManager
    {
        private string _accessToken;
        private DateTime _accessTokenExpiration;

        private static string authorizationServerBaseAddress; 
        private static string resourceServerBaseAddress;
        private static string tokenPath;
        private string clientId;
        private string clientSecret;

        public static string GetCloudEnvironment()
        {
            return null;
        }

        /// <summary>
        /// Runs once, before the type's first use, so later changes to ServerSettings are not seen
        /// here. An exception thrown while reading the settings surfaces as a
        /// TypeInitializationException.
        /// </summary>
        static ResourceServerConnectionManager()
        {
            authorizationServerBaseAddress = ServerSettings.Instance.AuthorizeServerBaseAddress;
            resourceServerBaseAddress = ServerSettings.Instance.ResourceServerBaseAddres;
            tokenPath = ServerSettings.Instance.TokenPath;
        }

        public HttpClient GetResourceServerHttpClient(ProxyInfo proxy)
        {
            return null;
        }
    }
}
