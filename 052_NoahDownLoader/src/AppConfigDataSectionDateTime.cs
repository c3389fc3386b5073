/*
 * Defines a configuration section holding a name and a LastCheck timestamp, both read and written
 * through the ConfigurationSection indexer, with the localization table set up before first use.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
public class AppConfigDataSectionDateTime : ConfigurationSection
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AppConfigDataSectionDateTime()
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
    [ConfigurationProperty("LastCheck")]
    public DateTime DateTimeCheck
    {
        // The attribute key is LastCheck even though the property is called DateTimeCheck, so
        // configuration files must use the attribute name.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return (DateTime)this["LastCheck"]; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this["LastCheck"] = value; }
    }
    static AppConfigDataSectionDateTime()
    {
        Localization.Initializer.Initialize();
    }
}
