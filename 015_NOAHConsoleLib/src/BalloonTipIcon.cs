namespace NOAHConsoleLib
{
    /// <summary>
    ///     Specifies icons that can be displayed on a notification.
    /// </summary>
    public enum BalloonTipIcon
    {
        /// <summary>
        ///     No icon.
        /// </summary>
        None,

        /// <summary>
        ///     Information notification icon.
        /// </summary>
        Info,

        /// <summary>
        ///     Warning notification icon.
        /// </summary>
        Warning,

        /// <summary>
        ///     Error notification icon.
        /// </summary>
        Error
    }
}
