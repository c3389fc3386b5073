/*
 * A selectable language with an ID and a name. Only IsChecked raises PropertyChanged, and only on
 * an actual change, so later edits to ID or Name do not refresh bindings.
 */
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Model
{
    public class Language : ViewModelBase
    {
        private bool _isChecked;

        public int ID { get; set; }
        public string Name { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
