/*
 * Turns a boolean-like value into a grid length for hiding a grid row or column: true gives zero,
 * and anything else gives the GridLength passed as ConverterParameter. Only one-way conversion
 * works.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Privevex.Noah.UserAdministration
{
	[ValueConversion( typeof( bool ), typeof( GridLength ) )]
	public class GridLengthToCollapseVisibilityConverter : IValueConverter
	{

		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			// Without a value or parameter, the binding keeps its current target value.
			if (value == null || parameter == null)
			{
				return Binding.DoNothing;
			}

			Boolean gridColumVisible;
			// Any value that does not parse as a boolean leaves false, so for example "abc" with
			// parameter GridLength(200) yields 200, while true yields 0.
			Boolean.TryParse( value.ToString(), out gridColumVisible );

			// returns GridLength 0 if visible and parameter given as GridLength if not visible
			return gridColumVisible ? new GridLength( 0 ) : ( (GridLength)parameter );
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
