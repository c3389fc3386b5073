using System;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// A failed connection to the Noah server; the message reads "(prefix) serverVersion/clientVersion, text"
    /// when the versions do not match (see Helper.ParseNoahConnectionException).
    /// </summary>
    [Serializable]
    public class NoahConnectException : Exception
    {
        public NoahConnectException(string message) : base(message) { }
    }
}
