using System;
using System.Xml.Serialization;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.Logbook;
using NoahDataObjects;
using NoahServerLib;
using NoahServerPublic.Utils;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using NoahServerPublic.Model;
using Belikov.GenuineChannels.GenuineSharedMemory;

namespace NoahServerCore
{
    public class ServerManagerConnector : MarshalByRefObject, IDisposable
    {
        #region Remoting channels

        private GenuineSharedMemoryChannel memoryChannel;

        #endregion Remoting channels

        #region Dispose-functionality

        /// <summary>
        /// NoInlining keeps each member as a separate frame in stack traces and for remoting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerManagerConnector()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupRemoting()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Releases the shared-memory channel only once; _disposed is set even when disposing is
        /// false. Dispose does not call this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalDispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (memoryChannel != null)
                    {
                        memoryChannel.Dispose();
                        memoryChannel = null;
                    }
                }
            }
            _disposed = true;
        }

        private bool _disposed = false;

        #endregion Dispose-functionality
    }
}
