/*
 * Holds show/hide flags for first name, last name and first address line, all starting true. Each
 * setter raises a property-change notification only when the flag actually changes, so bound views
 * refresh only on real changes.
 */
using BusinessSystemExternalControlsLibrary;

namespace PatientManagerControlsLibrary.ViewModel
{
    public class DataGridColumnsViewModel : ViewModelBase
    {
        public bool ShowFirstName
        {
            get { return _showFirstName; }
            set
            {
                if (_showFirstName != value)
                {
                    _showFirstName = value;
                    OnPropertyChanged("ShowFirstName");
                }
            }
        }

        public bool ShowLastName
        {
            get { return _showLastName; }
            set
            {
                if (_showLastName != value)
                {
                    _showLastName = value;
                    OnPropertyChanged("ShowLastName");
                }
            }
        }

        public bool ShowAddress1
        {
            get { return _showAddress1; }
            set
            {
                if (_showAddress1 != value)
                {
                    _showAddress1 = value;
                    OnPropertyChanged("ShowAddress1");
                }
            }
        }

        #region private fields
       

        /// <summary>
        /// With these defaults of true, every column is visible until a setter turns it off.
        /// </summary>
        private bool _showFirstName = true;
        private bool _showLastName = true;
        private bool _showAddress1 = true;
        #endregion


    }
}
