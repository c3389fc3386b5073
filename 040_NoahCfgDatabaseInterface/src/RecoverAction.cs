namespace NoahCfgDatabaseInterface
{
    /// <summary>
    /// What the service control manager does when the service fails; the values are the native
    /// SC_ACTION types that SetRecovryActions hands on.
    /// </summary>
    public enum RecoverAction
    {
        None = 0,
        Restart = 1,
        Reboot = 2,
        RunCommand = 3
    }
}
