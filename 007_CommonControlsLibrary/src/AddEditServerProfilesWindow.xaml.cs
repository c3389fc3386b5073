using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CommonControlsLibrary.ViewModel;
using log4net;
using BusinessSystemExternalControlsLibrary;
using System.Windows.Interop;

namespace CommonControlsLibrary
{
	/// <summary>
	/// AddEditServerProfilesWindow.xaml is used to add and if exists then edit servers. Typncal use case is 
	/// when Referral List feature is triggered after patient is open. Patient DB is typically on a remote
	/// server.
	/// </summary>
	public partial class AddEditServerProfilesWindow : Window
	{

		/// <summary>
		/// Default constructor
		/// </summary>
		public AddEditServerProfilesWindow()
		{
			// The window has no content or behaviour beyond what InitializeComponent loads from
			// its markup.
			InitializeComponent();

		}

	}
}
