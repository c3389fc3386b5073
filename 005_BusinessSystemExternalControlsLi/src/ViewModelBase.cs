using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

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

		protected void RaisePropertyChanged( string propertyName )
		{
			OnPropertyChanged( propertyName );
		}

		/// <summary>
		/// Stores value in field and raises PropertyChanged for the property named by the expression, when the value changes.
		/// </summary>
		protected void SetPropertyValue<T>( ref T field, T value, Expression<Func<T>> property )
		{
			if( EqualityComparer<T>.Default.Equals( field, value ) )
			{
				return;
			}
			field = value;
			OnPropertyChanged( ( (MemberExpression)property.Body ).Member.Name );
		}
	}
}
