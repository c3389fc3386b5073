using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.Properties;
using CommonControlsLibrary.ViewModel;
using log4net;
using BusinessSystemExternalControlsLibrary;
using System.Windows.Interop;
using Privevex.Noah.NoahSystemWCFCS_SharedLib;
using PluginDataInterfaces;

namespace CommonControlsLibrary
{
	/// <summary>
    /// <para>PatientFieldsSetupWindow: To configure the custom patient fields.</para>
	/// </summary>
	public partial class PatientFieldsSetupWindow : Window
	{

		/// <summary>
		/// Default constructor
		/// </summary>
        public PatientFieldsSetupWindow()
		{
			// Only loads the markup; the window shows no fields by itself.
			InitializeComponent();

		}

	}
}
