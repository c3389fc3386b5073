namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Holds the key settings the patient reads (ENS, LNS): hidden strings whose text is not part of
    /// this source, so none is given.
    /// </summary>
    internal sealed class ActionManager
    {
        private static readonly ActionManager _instance = new ActionManager();
        private readonly KeySettings _noahKeySettings = new KeySettings();

        internal static ActionManager GetInstance()
        {
            return _instance;
        }

        internal KeySettings NoahKeySettings
        {
            get { return _noahKeySettings; }
        }

        internal sealed class KeySettings
        {
            internal string ENS { get { return string.Empty; } }
            internal string LNS { get { return string.Empty; } }
        }
    }
}
