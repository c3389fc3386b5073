/*
 * Asks for a recipient and a reason before an export. Both values are read back trimmed through
 * the properties, and OK is enabled only while both are non-empty after trimming.
 */
using System.Windows;
using System.Windows.Controls;

namespace PatientManagerControlsLibrary
{
	/// <summary>
	/// Interaction logic for ExportReasonWindow.xaml
	/// </summary>
	public partial class ExportReasonWindow : Window
	{
		#region Constructors

		public ExportReasonWindow()
		{
			InitializeComponent();
			this.RecipientTextBox.Focus();
		}

		#endregion
		#region Event Handlers

		private void OkButton_OnClick(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult throws when the window was not opened with ShowDialog; the
			// catch lets Close still run in that case.
			try
			{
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

		public string Recipient
		{
			get { return this.RecipientTextBox.Text.Trim(); }
			set
			{
				// The comparison uses trimmed text, so assigning "x" over " x " leaves the box
				// unchanged.
				if (this.Recipient != value)
				{
					this.RecipientTextBox.Text = value;
				}
			}
		}

		public string Reason
		{
			get { return this.ReasonTextBox.Text.Trim(); }
			set
			{
				if (this.Reason != value)
				{
					this.ReasonTextBox.Text = value;
				}
			}
		}

		private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			this.OkButton.IsEnabled = !string.IsNullOrEmpty(this.Recipient) && !string.IsNullOrEmpty(this.Reason);
		}

		#endregion
	}
}
