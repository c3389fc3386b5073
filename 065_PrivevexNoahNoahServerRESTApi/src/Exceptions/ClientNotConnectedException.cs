using System;

namespace Privevex.Noah.NoahServerRESTApi.Exceptions
{
    /// <summary>
    /// The request carries no token of a connected client (api/server/connect gives one); it is
    /// answered 401.
    /// </summary>
    public class ClientNotConnectedException : UnauthorizedAccessException
    {
        public ClientNotConnectedException()
            : base("No connected client for this request (missing or unknown token).")
        {
        }
    }
}
