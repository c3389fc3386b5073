/*
 * Gives view models INotifyPropertyChanged support: a subclass calls OnPropertyChanged with the
 * property's name after its setter stores a value, so bound views refresh.
 */
using System.ComponentModel;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Base class for ViewModels
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion //events

        #region methods

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion //methods
    }
}
