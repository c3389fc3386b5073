/*
 * A bindable model holding one boolean numbering selection that raises PropertyChanged only when
 * the value actually changes.
 */
using BusinessSystemExternalControlsLibrary;

namespace NoahServerAdministration
{
    internal class PNModel : ViewModelBase
    {
        private bool _patientNumberingSelection;

        public bool PatientNumberingSelection
        {
            get { return _patientNumberingSelection; }
            set
            {
                if (_patientNumberingSelection != value)
                {
                    _patientNumberingSelection = value; 
                    OnPropertyChanged("PatientNumberingSelection");
                }
            }
        }
    }
}
