using Microsoft.AspNet.SignalR.Client.Http;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// This customized HTTP client is used to provide proper server certificate validation for a self-signed
    /// server certificate used by the NoahServerREST back-end.
    /// </summary>
    class SignalRHTTPClient : DefaultHttpClient
    {
        private readonly RemoteCertificateValidationCallback serverCertificateValidationCallback;

        /// <summary>
        /// Create the system-defined REST based HTTP client but also override the default server
        /// certificate validation with the passed in callback
        /// </summary>
        public SignalRHTTPClient(RemoteCertificateValidationCallback serverCertificateValidationCallback)
        {
            // Every handler this client creates uses this callback, so it must already be usable
            // when SignalR starts connecting.
            this.serverCertificateValidationCallback =
                serverCertificateValidationCallback;
        }

        /// <summary>
        /// SignalR calls this to build its HTTP handler. Setting the callback per handler keeps
        /// this validation to SignalR traffic rather than every connection in the process.
        /// </summary>
        protected override HttpMessageHandler CreateHandler()
        {
            var httpClientHandler = new WebRequestHandler();
            httpClientHandler.ServerCertificateValidationCallback = serverCertificateValidationCallback;
            return httpClientHandler;
        }
    }
}
