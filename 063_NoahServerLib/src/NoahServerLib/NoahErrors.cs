using System;

namespace NOAHErrorLib
{
    /// <summary>
    /// Outcome of the server start-up, as CResult carries it.
    /// </summary>
    public enum NOAHErrorType
    {
        NoError = 0,
        LicenseError,
        LoadingManagerError,
        NoAlreadyStartedResult
    }
}

namespace interop.NoahErrorDef
{
    /// <summary>
    /// An error raised with a Noah error code.
    /// </summary>
    [Serializable]
    public class NoahException : Exception
    {
        public NoahException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
