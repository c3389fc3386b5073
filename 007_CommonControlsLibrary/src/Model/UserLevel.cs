namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// Represents a user level
    /// </summary>
    public class UserLevel
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID { get; set; }
        /// <summary>
        /// Gets or sets the translated name.
        /// </summary>
        /// <value>The translated name.</value>
        public string TranslatedName { get; set; }
    }
}
