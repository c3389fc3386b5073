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
    /// <summary>One log entry sent to the log server and handed on to its attached clients.</summary>
    [Serializable]
    public class TorreRexEntry
    {
        public TorreRexEntryType Type { get; set; }
        public string Text { get; set; }
        public DateTime Time { get; set; }
        public ICallerInfo Caller { get; set; }
    }

    /// <summary>A client attached to the log server; it is told of each entry.</summary>
    public interface ILogClient
    {
        void Notify(TorreRexEntry entry);
    }

    public delegate void LogNotifyHandler(TorreRexEntry entry);
    public delegate void DisconnectHandler();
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
