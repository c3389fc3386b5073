namespace Privevex.Noah.NoahServerRESTApi.DataAccess
{
    /// <summary>
    /// How the REST API reaches the data: false when it runs inside the server (each call goes
    /// through the connection's managers); true when it only checks the token and serves no
    /// connection of its own.
    /// </summary>
    public static class DataAccessNoahServer
    {
        public static bool RESTAPI { get; set; }
    }
}
