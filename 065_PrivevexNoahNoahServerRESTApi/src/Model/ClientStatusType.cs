namespace Privevex.Noah.NoahServerRESTApi.Model
{
    /// <summary>
    /// Where a REST client's connection stands.
    /// </summary>
    public enum ClientStatusType
    {
        Disconnected,
        Connected
    }
}
