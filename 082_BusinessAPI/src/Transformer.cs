using System;

namespace Privevex.Noah.BusinessAPI.Transformer
{
    /// <summary>
    /// What a data view asks its host to do.
    /// </summary>
    public enum BusinessAPIEvent
    {
        Reload,
        Refresh,
        SelectedDataChanged,
        SummaryItemSelected,
        ShowForm,
        ShowFormReadOnly,
    }

    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T arg)
        {
            Arg = arg;
        }

        public T Arg { get; private set; }
    }
}
