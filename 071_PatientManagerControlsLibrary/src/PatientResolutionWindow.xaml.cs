using System.Windows;

namespace PatientManagerControlsLibrary
{
	/// <summary>
	/// Summary description for PatientResolutionWindow.
	/// </summary>
	public partial class PatientResolutionWindow : Window
	{
		#region Constructors

		/// <summary>
		/// Window with no code-behind logic beyond its markup.
		/// </summary>
		public PatientResolutionWindow()
		{
			InitializeComponent();
		}

		#endregion
	}
}
