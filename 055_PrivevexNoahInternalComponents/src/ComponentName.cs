namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Enumeration defining the Noah component names.
    /// </summary>
    public enum ComponentName
    {
        /// <summary>
        /// NoahInternalComponent/Test
        /// </summary>
        Test,
        /// <summary>
        /// NoahInternalComponent/Noah4GUI
        /// </summary>
        Noah4GUI,
        /// <summary>
        /// NoahInternalComponent/AudiogramModule
        /// </summary>
        AudiogramModule,
        /// <summary>
        /// NoahInternalComponent/JournalModule
        /// </summary>
        JournalModule,
        /// <summary>
        /// NoahInternalComponent/QuestionnaireModule
        /// </summary>
        QuestionnaireModule,
        /// <summary>
        /// NoahInternalComponent/Report: the business system's reports (006)
        /// </summary>
        Report,
    }
}
