using System;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The errors the Module API reports to a module.
    /// </summary>
    public enum NoahErrorDefInt
    {
        ncErrInvalidParameter = 1,
        ncErrNoDataType,
        ncErrIncompleteModule,
        ncErrNotConnected,
        ncErrConnectFailed,
        ncErrNotAllowed,
        ncErrInvalidData,
    }

    /// <summary>
    /// Thrown by the Module API when NOAH refuses a request; ErrorCode tells why.
    /// </summary>
    [Serializable]
    public class NoahException : Exception
    {
        public NoahException(NoahErrorDefInt errorCode, string message = null)
            : base(message ?? errorCode.ToString())
        {
            ErrorCode = errorCode;
        }

        public NoahErrorDefInt ErrorCode { get; private set; }

        internal static void TryThrowNoahException(bool condition, NoahErrorDefInt errorCode)
        {
            if (condition)
            {
                throw new NoahException(errorCode);
            }
        }
    }
}
