/*
 * Holds one action's details text as a bindable model; ActionDetails raises no change
 * notification.
 */
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Model
{
    public class BindableActionData : ViewModelBase
    {
        public BindableActionData()
        {
        }
        public string ActionDetails { get; set; }

    }
}
