/*
 * Adds an internal extension method on non-generic ICollection values for use inside the module
 * library.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Privevex.Noah.Modules
{
    internal static class ModuleExtensions
    {
       public static bool IsNullOrEmpty(this ICollection obj) { return true; }
    }
}
