using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Runtime.CompilerServices;

using log4net;
using log4net.Config;

using NoahServerLib;

namespace NoahServerCore
{

    /// <summary>
    /// Endpoint for engine data objects, built per pair of client and NoahEngineDataManager.
    /// </summary>
    public class NoahEngineDataManagerIF : ManagerIF, INoahEngineDataManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public                      NoahEngineDataManagerIF ( INoahClient noahClient, NoahEngineDataManager noahEngineDataManager )
        {
        }

        /// <summary>
        /// The object is passed by ref, so the caller may get back a replaced object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleNoahEngineDataObject(ref Object noahEngineDataObject)
        {
        }
    }
}
