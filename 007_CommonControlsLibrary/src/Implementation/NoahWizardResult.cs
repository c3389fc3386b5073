namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// How a configuration wizard page ended.
    /// </summary>
    public enum NoahWizardResult
    {
        Cancel,
        Finish
    }
}
