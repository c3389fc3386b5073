namespace NOAHConsoleLib.Common
{
    /// <summary>
    /// Console groups a plug-in can report as its Group.
    /// </summary>
    public enum TrayGroup
    {
        Scheduling,
    }
}
