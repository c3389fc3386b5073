namespace NoahServerProxy
{
    /// <summary>
    /// Told after each connection check: how long the round trip took (ms) and whether the server
    /// answered.
    /// </summary>
    public delegate void NetPerfDel(int milliseconds, bool available);
}
