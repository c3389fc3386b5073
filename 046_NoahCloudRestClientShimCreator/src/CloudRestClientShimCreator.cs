using System;
using NoahServerProxy;
using NoahCloudRESTClientShim;
using Privevex.Noah.NoahServerRESTClient;

namespace NoahCloudRestClientShimCreator
{
    /// <summary>
    /// Creator class for cloud rest client shim.
    /// </summary>
    public class CloudRestClientShimCreator : MarshalByRefObject, ICloudRestClientShimCreator
    {
        /// <summary>
        /// Returns the noah server proxy for Cloud Rest Client: the REST client of the server's API
        /// (066), which the client connects to the server its machine settings name.
        /// </summary>
        public INoahServerProxy GetNoahCloudRestClientShim()
        {
            return new RESTClientShim();
        }
    }
}
