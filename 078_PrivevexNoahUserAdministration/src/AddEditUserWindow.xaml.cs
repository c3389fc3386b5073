using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.UserAdministration.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UserManager;
using NoahSystemCS_SharedLib;

namespace Privevex.Noah.UserAdministration
{
	/// <summary>
	/// Interaction logic for AddEditUserWindow.xaml
	/// </summary>
	public partial class AddEditUserWindow : Window
	{
		private UserManager.UserManager _userManger;

		/// <summary>
		/// Initializes a new instance of the <see cref="AddEditUserWindow"/> class.
		/// </summary>
		/// <param name="CurrentUser">The current user.</param>
		/// <param name="um">The um.</param>
		/// <param name="SelectedUser">The selected user.</param>
		/// <param name="Users">The users.</param>
		/// <param name="hideWELVOLIA">if set to <c>true</c> [hide WELVOLIA].</param>
		/// <param name="loginProvider">The login provider.</param>
		public AddEditUserWindow( User CurrentUser, UserManager.UserManager um, User SelectedUser, List<User> Users, List<User> InactiveUsers, bool hideWELVOLIA, LoginProvider loginProvider )
		{
			InitializeComponent();

			// The view model owns all of the edit state; this window only hosts it and gives the
			// result back through User.
			var viewModel = new AddEditUserWindowViewModel( CurrentUser, um, SelectedUser, Users, InactiveUsers, hideWELVOLIA, loginProvider );
			this.DataContext = viewModel;
			_userManger = um;

			// A PasswordBox does not bind: the boxes start with the view model's passwords and hand
			// every change back to it.
			UserPasswordBox.Password = viewModel.UserPassword ?? "";
			UserConfirmPasswordBox.Password = viewModel.UserConfirmPassword ?? "";
			UserPasswordBox.PasswordChanged += ( s, e ) => viewModel.UserPassword = UserPasswordBox.Password;
			UserConfirmPasswordBox.PasswordChanged += ( s, e ) => viewModel.UserConfirmPassword = UserConfirmPasswordBox.Password;
		}


		/// <summary>
		/// Gets the user.
		/// </summary>
		public User User
		{
			// This reads the result from the view model, so it stays valid after the dialog
			// closes. It assumes DataContext is still the view model set in the constructor.
			get { return ( this.DataContext as AddEditUserWindowViewModel ).User; }
		}
	}
}
