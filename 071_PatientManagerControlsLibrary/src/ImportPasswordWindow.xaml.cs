/*
 * Asks for an import password. The value is read back trimmed, and OK is enabled only while it is
 * not blank.
 */
using System.Windows;
using System.Windows.Controls;

namespace PatientManagerControlsLibrary
{
	/// <summary>
	/// Interaction logic for ImportPasswordWindow.xaml
	/// </summary>
	public partial class ImportPasswordWindow : Window
	{
		#region Constructors

		public ImportPasswordWindow()
		{
			InitializeComponent();
			this.PasswordTextBox.Focus();
		}

		#endregion

		#region Event handlers

		private void OkButton_OnClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// DialogResult throws unless the window was opened with ShowDialog; the catch
				// still lets Close run.
				this.DialogResult = (bool?)true;
			}
				// Not visually / modal dialog
			catch
			{}
			this.Close();
		}

		private void CancelButton_OnClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = (bool?)false;
			this.Close();
		}


		#endregion

		#region Properties

		public string Password
		{
			get { return this.PasswordTextBox.Text.Trim(); }
			set
			{
				if (this.Password != value)
				{
					this.PasswordTextBox.Text = value;
				}
			}
		}

		private void CheckPasswordSyntax()
		{
			var password = this.Password;
			// Only whitespace disables OK; " " leaves it disabled, while "a" enables it.
			this.OkButton.IsEnabled = !string.IsNullOrWhiteSpace(password);
		}

		private void PasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.CheckPasswordSyntax();
		}

		#endregion
	}
}
