using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CommonControlsLibrary
{
    internal static class Global
    {
        /// <summary>
        /// The type whose method called this one, for its logger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type CurrentMethod()
        {
            return new StackFrame(1).GetMethod().DeclaringType;
        }
    }
}
