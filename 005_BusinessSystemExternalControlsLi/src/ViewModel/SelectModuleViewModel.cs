using System.Windows;
using System.Windows.Input;
using Privevex.Noah.BusinessAPI;
using Action = Privevex.Noah.BusinessAPI.Action;

namespace BusinessSystemExternalControlsLibrary.ViewModel
{
    /// <summary>
    /// Data context of the SelectModuleWindow: the installed modules that can show an action whose
    /// own module is not installed; the chosen one opens the action (mode 0), prints it (1) or
    /// prints its action group (2).
    /// </summary>
    public class SelectModuleViewModel : ViewModelBase
    {
        private Module _selectedModule;
        private ICommand _okCommand;

        public Modules Modules { get; private set; }
        public Action Action { get; private set; }
        public int Mode { get; private set; }
        public int LanguageID { get; private set; }

        public Module SelectedModule
        {
            get { return _selectedModule; }
            set { SetPropertyValue(ref _selectedModule, value, () => SelectedModule); }
        }

        public void Init(Modules modules, Action action, int mode, int languageID)
        {
            Modules = modules;
            Action = action;
            Mode = mode;
            LanguageID = languageID;
            SelectedModule = modules.Count > 0 ? modules[0] : null;
        }

        /// <summary>
        /// Closes the window (the parameter) and starts the selected module.
        /// </summary>
        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new DelegateCommand<object>(OnOkCommand)); }
        }

        private void OnOkCommand(object window)
        {
            if (SelectedModule == null)
            {
                return;
            }
            Window w = window as Window;
            if (w != null)
            {
                w.DialogResult = true;
            }
            switch (Mode)
            {
                case 1:
                    SelectedModule.LaunchWithPrintAction(Action);
                    break;
                case 2:
                    SelectedModule.LaunchWithPrintActionGroup(Action);
                    break;
                default:
                    SelectedModule.LaunchWithAction(Action, null);
                    break;
            }
        }
    }
}
