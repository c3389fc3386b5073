/*
 * Raises PropertyChanged so bound WPF views reread a property whenever a derived view model passes
 * its name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DuplicatePatientSearchPlugin
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied first, so a concurrent unsubscribe cannot null it between the check and the
            // call.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
