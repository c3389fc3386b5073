using System;

namespace Privevex.Noah.ActionConverters.Utility
{
    /// <summary>
    /// Switches for stripping output; both are readonly and never assigned, so they stay false.
    /// </summary>
    public static class Definitions
    {
        public static readonly Boolean bDontStripUnusedData;
        public static readonly Boolean bDontStripUndefinedData;
    }
}
