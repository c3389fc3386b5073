namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Enumeration defining the supported Odds display formats.
    /// </summary>
    public enum OddsFormatType
    {
        /// <summary>
        /// Values are implicit: EU = 0, UK = 1, US = 2, so reordering changes them.
        /// </summary>
        EU,
        UK,
        US
    }
}
