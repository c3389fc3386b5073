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

        /// <summary>The value of a 16-bit field that holds no data.</summary>
        public const Int16 NOT_AVAILABLE_INT16 = -32767;
        public const Int16 INT16NULL = NOT_AVAILABLE_INT16;

        /// <summary>Points of an equivalent-input-noise curve (one per frequency step, as the REM curves).</summary>
        public const int EINDATASIZE = 169;
        /// <summary>Entries per HIT measurement kind, and attack/release measurements in a HIT session.</summary>
        public const int NOOFTRANSDUCERS = 5;
        public const int NOOFATTACKRECOVERS = 3;
    }
}
