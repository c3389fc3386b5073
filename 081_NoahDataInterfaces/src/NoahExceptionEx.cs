using System;
using System.Runtime.Serialization;

namespace NoahDataInterfaces
{
    /// <summary>
    /// A Noah error that crosses the client interface: the kind of data fault (Type) or the Noah error code
    /// (NoahError) says what failed. Serializable so it crosses remoting.
    /// </summary>
    [Serializable]
    public class NoahExceptionEx : Exception
    {
        public enum NoahErrorCode
        {
            None,
            LoginCancelled
        }

        public NoahExceptionEx(NoahExceptionType type, string message)
            : base(message)
        {
            Type = type;
        }

        public NoahExceptionEx(NoahErrorCode error, string message)
            : base(message)
        {
            NoahError = error;
        }

        protected NoahExceptionEx(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Type = (NoahExceptionType)info.GetInt32("Type");
            NoahError = (NoahErrorCode)info.GetInt32("NoahError");
        }

        public NoahExceptionType Type { get; private set; }

        public NoahErrorCode NoahError { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Type", (int)Type);
            info.AddValue("NoahError", (int)NoahError);
        }
    }

    /// <summary>A login that did not succeed; NoahError says why (e.g. LoginCancelled).</summary>
    [Serializable]
    public class NoahUserLoginException : NoahExceptionEx
    {
        public NoahUserLoginException(NoahErrorCode error, string message)
            : base(error, message)
        {
        }

        protected NoahUserLoginException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
