/*
 * Declares an internal interface with one parameterless method, which ComVisible(false) hides from
 * COM.
 */
using System.Runtime.InteropServices;

namespace NOAHDatabaseCore
{
    [ComVisible(false)]
    internal interface IAmNoahSystem
    {
        void yesiam();
    }
}
