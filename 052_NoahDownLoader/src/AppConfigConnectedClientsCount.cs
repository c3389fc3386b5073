/*
 * Defines a configuration section with three text attributes, name, count and remotecount, each
 * read and written through the ConfigurationSection indexer under its attribute name. The counts
 * stay strings, so turning them into numbers is up to the caller.
 */
using System.Configuration;
using System.Runtime.CompilerServices;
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
        get { return (string)this["name"]; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this["name"] = value; }
    }
    [ConfigurationProperty("count")]
    public string Count
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return (string)this["count"]; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this["count"] = value; }
    }
    [ConfigurationProperty("remotecount")]
    public string RemoteCount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return (string)this["remotecount"]; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this["remotecount"] = value; }
    }
    /// <summary>
    /// Runs once, before the type is first used, so the localization table is ready before any
    /// section of this type is read.
    /// </summary>
    static AppConfigConnectedClientsCount()
    {
        Localization.Initializer.Initialize();
    }
}
