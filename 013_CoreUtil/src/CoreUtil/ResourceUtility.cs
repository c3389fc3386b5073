using System;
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
            // Returns null for every name and assembly, so callers must handle a missing resource.
            return null;
        }

    }
}
