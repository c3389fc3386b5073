/*
 * Edits OpenID Connect sign-on settings (client id, resource, authority, redirect URL), the three
 * role-or-group names and the create-user-at-logon flag in a dialog. All eight starting values go
 * into a view model set as DataContext, the bindings change that view model, and the getters read
 * the current values back after the dialog is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Privevex.Noah.UserAdministration.ViewModel;

namespace Privevex.Noah.UserAdministration
{
	/// <summary>
	/// Interaction logic for EditSingleSignOnWindow.xaml
	/// </summary>
	public partial class EditSingleSignOnWindow : Window
	{

		public EditSingleSignOnWindow(
			string openIDClientId, 
			string openIDResource, 
			string openIDAuthority,
			string openIDRedirectUrl,
			string roleOrGroupAdministrator,
			string roleOrGroupLevel1User,
			string roleOrGroupLevel2User,
			bool allowCreateUserAtLogon)
		{
			InitializeComponent();

			// The arguments pass through in the order the constructor receives them, so the view
			// model's parameter order must match: swapping two string arguments would not fail to
			// compile but would show each value in the wrong field.
			var viewModel = new EditSingleSignOnWindowViewModel(openIDClientId, openIDResource, openIDAuthority, openIDRedirectUrl, roleOrGroupAdministrator, roleOrGroupLevel1User, roleOrGroupLevel2User, allowCreateUserAtLogon);
			this.DataContext = viewModel;
		}

		/// <summary>
		/// Every getter casts DataContext to the view model on each call, so it always returns the
		/// latest edited value and throws if DataContext is no longer that type.
		/// </summary>
		public string OpenIDClientId
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).OpenIDClientId;
			}
		}

		public string OpenIDResource
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).OpenIDResource;
			}
		}

		public string OpenIDAuthority
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).OpenIDAuthority;
			}
		}

		public string OpenIDRedirectUrl
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).OpenIDRedirectUrl;
			}
		}

		public string RoleOrGroupAdministrator
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).RoleOrGroupAdministrator;
			}
		}

		public string RoleOrGroupLevel1User
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).RoleOrGroupLevel1User;
			}
		}

		public string RoleOrGroupLevel2User
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).RoleOrGroupLevel2User;
			}
		}

		/// <summary>
		/// This flag is the one value here that is not a string.
		/// </summary>
		public bool AllowCreateUserAtLogon
		{
			get
			{
				return ((EditSingleSignOnWindowViewModel)this.DataContext).AllowCreateUserAtLogon;
			}
		}
	}
}
