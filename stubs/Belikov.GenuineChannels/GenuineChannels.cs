// Stand-in for the GenuineChannels remoting library (Belikov.GenuineChannels), which is not served.
// It holds only what the server core (062) calls: the shared-memory channel type its remoting
// connector keeps (the server registers the .NET Remoting TCP channel itself) and the library's
// event log, written here to the program's log.
using System;

namespace Belikov.GenuineChannels.GenuineSharedMemory
{
    /// <summary>
    /// A local shared-memory channel; the server core opens none, so there is nothing to release.
    /// </summary>
    public class GenuineSharedMemoryChannel : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Belikov.GenuineChannels.Logbook
{
    public static class GenuineEventSource
    {
        public static void LogInfo(string message)
        {
            log4net.l.log.Info("GenuineChannels: " + message);
        }
    }
}
