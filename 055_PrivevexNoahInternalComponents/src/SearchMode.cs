namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Enumeration defining the search mode.
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// Instant search.
        /// </summary>
        Instant,

        /// <summary>
        /// Delayed search.
        /// </summary>
        Delayed
    }
}
