namespace Privevex.Noah.NoahServerRESTModel.Infrastructure
{
    /// <summary>
    /// The access tokens a login hands out, by who holds them.
    /// </summary>
    public enum AuthTokenType
    {
        AdminAuthAccessToken,
        UserAuthAccessToken,
        ClientAuthAccessToken,
        ServerAuthAccessToken
    }

    public class PutAccessTokenParams
    {
        public string _serverAuthAccessToken { get; set; }
    }

    public class PutCallContextParams
    {
        public string CallContext { get; set; }
    }

    public class RestartMobileServicesParams
    {
        public bool INet { get; set; }
        public bool local { get; set; }
    }

    public class SetMobileServicesRunningStateParams
    {
        public bool? INetStart { get; set; }
        public bool? localStart { get; set; }
    }
}
