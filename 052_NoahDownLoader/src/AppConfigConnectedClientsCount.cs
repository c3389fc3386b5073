using System.Configuration;
using System.Runtime.CompilerServices;
/// <summary>
/// Configuration section holding client counts. Both counts are stored as strings, so readers must
/// parse them and handle a missing or non-numeric value.
/// </summary>
public class AppConfigConnectedClientsCount : ConfigurationSection
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AppConfigConnectedClientsCount()
    {
    }
    [ConfigurationProperty("name")]
    public string Name
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set;
    }
    [ConfigurationProperty("count")]
    public string Count
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set;
    }
    [ConfigurationProperty("remotecount")]
    public string RemoteCount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set;
    }
    /// <summary>
    /// Runs once, before the first use of any member of this type.
    /// </summary>
    static AppConfigConnectedClientsCount()
    {
        Localization.Initializer.Initialize();
    }
}
