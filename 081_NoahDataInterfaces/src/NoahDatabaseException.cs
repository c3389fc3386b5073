using System;
using System.Runtime.Serialization;

namespace NoahDataInterfaces
{
    public enum NoahErrorEnum
    {
        DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET
    }

    public enum NoahExceptionType
    {
        StringTooLongForDBField
    }

    /// <summary>
    /// Thrown by the database layer; Error says what failed. Serializable so it crosses remoting.
    /// </summary>
    [Serializable]
    public class NoahDatabaseException : Exception
    {
        public NoahDatabaseException(NoahErrorEnum error, string message)
            : base(message)
        {
            Error = error;
        }

        protected NoahDatabaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Error = (NoahErrorEnum)info.GetInt32("Error");
        }

        public NoahErrorEnum Error { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Error", (int)Error);
        }
    }
}
