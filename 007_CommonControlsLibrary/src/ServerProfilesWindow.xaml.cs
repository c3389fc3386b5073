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
	/// ServerProfilesWindow.xaml is used to list, delete, and search servers. Use 'AddEditServerProfilesWindow.xaml' to add and 
	/// if exists then edit existing servers. Typncal use case is 
	/// when Referral List feature is triggered after patient is open. Patient DB is typically on a remote
	/// server.
	/// </summary>
	public partial class ServerProfilesWindow : Window
	{

		/// <summary>
		/// Default constructor
		/// </summary>
		public ServerProfilesWindow()
		{
			// Only loads the markup; listing, deleting and searching are not done in this class.
			InitializeComponent();

		}

	}
}
