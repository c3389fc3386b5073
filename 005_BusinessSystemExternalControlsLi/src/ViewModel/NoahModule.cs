using System.Windows.Input;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemExternalControlsLibrary.ViewModel
{
    /// <summary>
    /// A module as a button of the module bar: its position in the user's order and whether it runs.
    /// </summary>
    public class NoahModule : ViewModelBase
    {
        private bool _isActive;

        public Module Module { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// The module runs (the button shows it).
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set { SetPropertyValue(ref _isActive, value, () => IsActive); }
        }

        public bool IsDisplayable { get; set; }

        /// <summary>
        /// Launches the module; the button hands in this NoahModule.
        /// </summary>
        public System.Action<object> ModuleBarButtonClickAction { get; set; }

        /// <summary>
        /// Opens the module order window (the button's context menu).
        /// </summary>
        public ICommand MenuConfigModuleBarCommand { get; set; }
    }
}
