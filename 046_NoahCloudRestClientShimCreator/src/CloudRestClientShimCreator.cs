using System;
using NoahServerProxy;
using NoahCloudRESTClientShim;

namespace NoahCloudRestClientShimCreator
{
    /// <summary>
    /// Creator class for cloud rest client shim.
    /// </summary>
    public class CloudRestClientShimCreator : MarshalByRefObject, ICloudRestClientShimCreator
    {
        /// <summary>
        /// Returns the noah server proxy for Cloud Rest Client; none is provided.
        /// </summary>
        /// <returns>Always null</returns>
        public INoahServerProxy GetNoahCloudRestClientShim()
        {
            // Callers must handle null: the host treats it as no cloud link and keeps running
            // without the cloud service.
            return null;
        }
    }
}
