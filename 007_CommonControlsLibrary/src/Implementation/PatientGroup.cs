using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// One patient group as the group picker shows it: name, HTML colour, order and selection.
    /// </summary>
    public class PatientGroup : ViewModelBase
    {
        private bool _isSelected;

        public string Name { get; set; }
        public string Color { get; set; }
        public int Order { get; set; }
        /// <summary>True for the list's "manage groups" entry, which is no group.</summary>
        public bool IsEditor { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
