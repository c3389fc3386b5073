using System.Windows;

namespace PatientManagerControlsLibrary
{
	/// <summary>
	/// Summary description for AnimatedProgressBarWindow.
	/// </summary>
	public partial class AnimatedProgressBarWindow : Window
	{
		#region Constructors

		/// <summary>
		/// Window with no code-behind logic beyond its markup.
		/// </summary>
		public AnimatedProgressBarWindow()
		{
			InitializeComponent();
		}

		#endregion
	}
}
