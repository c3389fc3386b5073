using System.ComponentModel;

namespace BusinessSystemExternalControlsLibrary
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		 
		/// <summary>
		/// Raises the PropertyChanged event for notifying the GUI components to refresh their data.
		/// </summary>
		/// <param name="propertyName"></param>
		protected virtual void OnPropertyChanged( string propertyName )
		{
			if( null != PropertyChanged)
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
	}
}
