/*
 * Dismisses the about window by setting DialogResult to false when it is clicked or when any key
 * other than the system key or right Alt is pressed.
 */
using System.Windows;
using System.Windows.Input;

namespace BusinessSystemControlsLibrary
{
	/// <summary>
	/// Interaction logic for AboutNoahWindow.xaml
	/// </summary>
	public partial class AboutNoahWindow : Window
    {
		public AboutNoahWindow()
		{
			this.InitializeComponent();
		}

		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			this.DialogResult = false;
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.System && e.Key != Key.RightAlt)
			{
				this.DialogResult = false;
			}
		}
	}
}
