/*
 * Edits the three role-or-group names and the create-user-at-logon flag in a dialog. The
 * constructor passes the starting values to a view model set as DataContext, and the read-only
 * properties read the edited values back from it, so a caller builds the window, shows it, then
 * reads the properties.
 */
using System.Windows;
using System.Windows.Controls;
using Privevex.Noah.UserAdministration.ViewModel;

namespace Privevex.Noah.UserAdministration
{
	/// <summary>
	/// Interaction logic for EditActiveDirectoryWindow.xaml
	/// </summary>
	public partial class EditActiveDirectoryWindow : Window
	{

		public EditActiveDirectoryWindow(
			string roleOrGroupAdministrator,
			string roleOrGroupLevel1User,
			string roleOrGroupLevel2User,
			bool allowCreateUserAtLogon)
		{
			InitializeComponent();

			// The bindings edit the view model directly, and the window keeps no copy of its own.
			var viewModel = new EditActiveDirectoryWindowViewModel(
								roleOrGroupAdministrator,
								roleOrGroupLevel1User,
								roleOrGroupLevel2User,
								allowCreateUserAtLogon);
								
			this.DataContext = viewModel;
		}

		/// <summary>
		/// Each getter casts DataContext back to the view model, so it throws if DataContext is
		/// later replaced by another type or set to null.
		/// </summary>
		public string RoleOrGroupAdministrator
		{
			get
			{
				return ((EditActiveDirectoryWindowViewModel)this.DataContext).RoleOrGroupAdministrator;
			}
		}

		public string RoleOrGroupLevel1User
		{
			get
			{
				return ((EditActiveDirectoryWindowViewModel)this.DataContext).RoleOrGroupLevel1User;
			}
		}

		public string RoleOrGroupLevel2User
		{
			get
			{
				return ((EditActiveDirectoryWindowViewModel)this.DataContext).RoleOrGroupLevel2User;
			}
		}

		public bool AllowCreateUserAtLogon
		{
			get
			{
				return ((EditActiveDirectoryWindowViewModel)this.DataContext).AllowCreateUserAtLogon;
			}
		}

	}
}
