using System;

namespace TorreRex
{
    public enum TorreRexEntryType
    {
        Info = 0,
        /// <summary>
        /// Values follow implicitly from Info = 0, so MethodTrace is 1 and Exception is 2.
        /// </summary>
        MethodTrace,
        Exception
    }

    /// <summary>
    /// Numbering differs from TorreRexEntryType: Exception is 1 here but 2 there, so casting
    /// between them changes meaning.
    /// </summary>
    public enum LogType
    {
        Trace = 0,
        Exception = 1,
        MethodInfo = 2
    }
    public interface ITorreRexServer
    {
        void Log(TorreRexEntry entry);
        void AttachClient(ILogClient logClient);
    }
    public interface ITorreRexManager
    {
        event LogNotifyHandler LogNotify;
        event DisconnectHandler Disconnecting;
    }

    public interface ICallerInfo
    {
        string Name { get; }
        string IPAddress { get; }
    }
}
