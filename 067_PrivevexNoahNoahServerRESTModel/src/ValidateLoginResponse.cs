using Privevex.Noah.NoahServerRESTModel.Responses;

namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// The server's answer to a login (ValidateUserResponse) under the names the client reads.
    /// </summary>
    public class ValidateLoginResponse : ValidateUserResponse
    {
        public bool returnValue { get { return Validated; } }
        public string encodedToken { get { return JWTokenEncoded; } }
    }
}
