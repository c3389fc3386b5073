/*
 * Holds three settable commands for adding, importing and selecting patients. It carries no logic,
 * so what each bound button does comes entirely from whoever assigns these properties.
 */
using System.Windows.Input;

using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.ViewModel;

using CommonControlsLibrary.Implementation;

namespace BusinessSystemControlsLibrary.ViewModel
{    
    public class WelcomeScreenControlViewModel : ViewModelBase
    {  
        public ICommand AddPatientCommand
        {
            get;
            set;        
        }

        public ICommand ImportPatientsCommand
        {
            get;
            set;
        }

        public ICommand SelectPatientCommand
        {
            get;
            set;
        }              
    }
}
