using System.Xml.Linq;

namespace Privevex.Noah.ActionConverters
{
    /// <summary>
    /// Namespaces of the audiogram XML formats (the resource tables they came from are absent).
    /// </summary>
    internal static class Constants
    {
        internal static class FileAttributes
        {
            /// <summary>The audiogram 502 format.</summary>
            internal static readonly XNamespace PrivevexNameSpace_v1_0 = "http://www.privevex.com/Measurement/Audiogram/502";
        }
    }

    /// <summary>The namespace an audiogram 502 document gets when it goes back to 500.</summary>
    internal static class EXP502Namespace
    {
        internal static readonly XNamespace Namespace = "http://www.privevex.com/Measurement/Audiogram";
    }

    /// <summary>Message texts of the converters.</summary>
    internal static class StrXlt
    {
        internal const string PublicDataTypeMismatchError = "Data type {0} does not belong to this data format.";
    }
}
