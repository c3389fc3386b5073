namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The action converters defined in NOAH; the client lists none to its modules.
    /// </summary>
    public class ActionConverters
    {
        internal ActionConverters()
        {
        }
    }
}
