using System.Drawing;

namespace DuplicatePatientSearchPlugin.Properties
{
    /// <summary>
    /// The plug-in's images, embedded in the assembly.
    /// </summary>
    internal static class Resources
    {
        internal static Icon Icon_Search_128
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("DuplicatePatientSearchPlugin.Icon_Search_128.ico")); }
        }
    }
}
