using System;
using System.IO;
using System.Reflection;

namespace CoreUtil
{
    /// <summary>
    /// Reads text from a resource embedded in the given assembly.
    /// </summary>
    public class ResourceUtility
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String GetFromResources(String resourceName, Assembly assem)
        {
            // A name the assembly does not hold gives null, so callers must handle a missing
            // resource.
            using (Stream stream = assem.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return null;
                using (StreamReader reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

    }
}
