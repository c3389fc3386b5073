/*
 * Backs the dialog for adding a user or editing an existing one. The constructor builds a fixed
 * three-entry level list, copies the selected user's fields into bindable properties when editing,
 * and disables fields according to the current user's role and rights. Every input setter
 * recomputes a non-empty flag for its field and calls EnableOkButton, so OK is enabled only while
 * all six flags are true. OnOkCommand then checks that the passwords match and are strong enough,
 * and looks for clashes with the active and inactive user lists. It then builds a new User, saves
 * it through UserManager.PutUser, stores the provider key under the returned Id and closes the
 * window with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary;
using System.Windows;
using UserManager;
using CoreUtil;
using CommonControlsLibrary;
using CommonControlsLibrary.Model;
using PRIVEVEX.Noah.CommonUtil;
using NoahSystemCS_SharedLib;

namespace Privevex.Noah.UserAdministration.ViewModel
{
    /// <summary>
    /// Change notification comes from ViewModelBase, and OnPropertyChanged is called with literal
    /// property names, so renaming a property also needs its string changed.
    /// </summary>
    public class AddEditUserWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Both commands are created on the first read of OkCommand or CancelCommand and then
        /// reused.
        /// </summary>
        private ICommand _okCommand;
        private ICommand _cancelButtonCommand;

        //Defines the state of the OK Button
        private bool _isOkEnabled;
        /// <summary>
        /// Both start true, so every field is enabled unless the constructor turns some off for a
        /// non-administrator editing an existing user.
        /// </summary>
        private bool _isTextBoxesExceptPasswordEnabled = true;
        private bool _isPasswordsEnabled = true;

        //Defines the caption of the window according to user purpose, i.e. adding a new user or editing an exiting one
        private string _caption;
        //Contains the ID of the user being edited
        private int UserID;
        //Serves as a flag indicating whether a new user is being added or editing an existing one
        private bool EditUser = false;
        //The user whose data is display in edit mode.
        private UserManager.User SelectedUser;

        //Keeps a reference to the list of users to alert for duplicate User Names and Initials with current user list.
        private List<UserManager.User> Users;
        /// <summary>
        /// When adding, matches here trigger a Yes/No prompt, and on Yes the inactive user's Id and
        /// dates are reused, rather than a hard duplicate error. When editing, they are duplicates.
        /// </summary>
        private List<UserManager.User> InactiveUsers;

        //Instance of UserManager
        private UserManager.UserManager _userManager;

        // for user authorization
        private UserManager.User _currentUser;

        //Holds the user data input from text boxes
        private string _userName, _userFullName, _userInitials, _userPassword, _userConfirmPassword;

        // List of user levels
        private List<UserLevel> _userLevels;
        private UserLevel _selectedUserLevel;

        //hold a return value of user field validation
        private bool _userNameOk = false;
        private bool _userFullNameOk = false;
        private bool _userInitialsOk = false;
        private bool _userPasswordOk = false;
        private bool _userConfirmPasswordOk = false;
        /// <summary>
        /// _SelectedUserLevelOk turns true on the first SelectedUserLevel assignment in the
        /// constructor, and no code shown sets it back to false.
        /// </summary>
        private bool _SelectedUserLevelOk = false;

        //Has the provider of the login
        private LoginProvider _loginProvider;
        /// <summary>
        /// These three values have no validation flag; their setters call EnableOkButton, but they
        /// never block OK.
        /// </summary>
        private string _businessSystemUserID;
        private string _providerKey;
        private string _businessSystemSigning;
        /// <summary>
        /// Set true only in the constructor, and only when the current user is an administrator.
        /// </summary>
        private bool _isAllowEditBusinessSystemUserID;

        //Loads strings from the resource file
        private string LoadText(string TextName)
        {
            // The resource key is the name with the UserAdministrationRes: prefix, e.g.
            // LoadText("txtUserNameInUse") reads "UserAdministrationRes:txtUserNameInUse".
            return Text.Get("UserAdministrationRes:" + TextName);
        }

        /// <summary>
        /// This function enables to OK button if all of the user data is valid
        /// 
        /// </summary>
        private void EnableOkButton() {
            // For example, with every field filled, clearing the initials sets _userInitialsOk to
            // false and OK turns off at once.
            IsOkEnabled = _userNameOk &&
                          _userFullNameOk &&
                          _userInitialsOk &&
                          _userPasswordOk &&
                          _userConfirmPasswordOk&&
                          _SelectedUserLevelOk;
        }

        #region Properties
        /// <summary>
        /// Title property.
        /// </summary>
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                if (_caption != value)
                {
                    _caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }
        /// <summary>
        /// Holds the user levels
        /// </summary>
        public List<UserLevel> UserLevels
        {
            get
            {
                return _userLevels;
            }
            set
            {
                if (_userLevels != value)
                {
                    _userLevels = value;
                    OnPropertyChanged("UserLevels");
                }
            }
        }
        /// <summary>
        /// Holds the selected user level
        /// </summary>
        public UserLevel SelectedUserLevel
        {
            get
            {
                return _selectedUserLevel;
            }
            set
            {
                if (_selectedUserLevel != value)
                {
                    _selectedUserLevel = value;
                    OnPropertyChanged("SelectedUserLevel");
                }
                // The flag is set even when the same level is assigned again, and no value,
                // including null, clears it.
                _SelectedUserLevelOk = true;
                EnableOkButton();
            }
        }
        /// <summary>
        /// Holds username input from text field
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged("UserName");
                }
                // Here and in the other text setters, the flag and EnableOkButton run on every
                // set, even when the value is unchanged; only null and "" count as missing, so a
                // value of spaces passes.
                _userNameOk = _userName != null && _userName != "";
                EnableOkButton();
            }
        }

        /// <summary>
        /// Holds user password input from password field
        /// </summary>
        public string UserPassword
        {
            get
            {
                return _userPassword;
            }
            set
            {
                if (_userPassword != value)
                {
                    _userPassword = value;
                    OnPropertyChanged("UserPassword");
                }
                _userPasswordOk = _userPassword != null && _userPassword != ""; 
                EnableOkButton();
            }
        }

        public string UserFullName
        {
            get
            {
                return _userFullName;
            }
            set
            {
                if (_userFullName != value)
                {
                    _userFullName = value;
                    OnPropertyChanged("UserFullName");
                }
                _userFullNameOk = _userFullName != null && _userFullName != "";
                EnableOkButton();
            }
        }

        public string UserInitials
        {
            get
            {
                return _userInitials;
            }
            set
            {
                if (_userInitials != value)
                {
                    _userInitials = value;
                    OnPropertyChanged("UserInitials");
                }
                _userInitialsOk = _userInitials != null && _userInitials != "";
                EnableOkButton();
            }
        }

        public string UserConfirmPassword
        {
            get
            {
                return _userConfirmPassword;
            }
            set
            {
                if (_userConfirmPassword != value)
                {
                    _userConfirmPassword = value;
                    OnPropertyChanged("UserConfirmPassword");
                }
                _userConfirmPasswordOk = _userConfirmPassword != null && _userConfirmPassword != "";
                EnableOkButton();
            }
        }

        public string BusinessSystemUserID
        {
            get
            {
                return _businessSystemUserID;
            }
            set
            {
                if (_businessSystemUserID != value)
                {
                    _businessSystemUserID = value;
                    OnPropertyChanged("BusinessSystemUserID");
                }
                EnableOkButton();
            }
        }

        public string ProviderKey
        {
            get
            {
                // Null reads as an empty string, so OnOkCommand can call Trim on it without a null
                // check.
                return _providerKey ?? "";
            }
            set
            {
                if (_providerKey != value)
                {
                    // The key is stored trimmed, so " abc " becomes "abc"; a null value would
                    // throw here, which is why the constructor passes "" when no key is found.
                    _providerKey = value.Trim();
                    OnPropertyChanged("ProviderKey");
                }
                EnableOkButton();
            }
        }

        /// <summary>
        /// Provider key control enable. Only enabled for Active Directory or OpenID logins.
        /// </summary>
        public bool IsProviderKeyEnabled
        {
            get
            {
                // Computed on each read from the text-box state and the login provider given to
                // the constructor; it has no backing field.
                return IsTextBoxesExceptPasswordEnabled 
                    && (_loginProvider == LoginProvider.ActiveDirectory ||_loginProvider == LoginProvider.OpenID) ;
            }
        }

        public string BusinessSystemSigning
        {
            get
            {
                return _businessSystemSigning;
            }
            set
            {
                if (_businessSystemSigning != value)
                {
                    _businessSystemSigning = value;
                    OnPropertyChanged("BusinessSystemSigning");
                }
                EnableOkButton();
            }
        }

        /// <summary>
        /// Null until OnOkCommand saves successfully; it then holds the saved User, carrying the Id
        /// that PutUser returned.
        /// </summary>
        public UserManager.User User
        {
            get;
            private set;
        }

        /// <summary>
        /// OK control enable
        /// </summary>
        public bool IsOkEnabled
        {
            get
            {
                return _isOkEnabled;
            }
            set
            {
                if (_isOkEnabled != value)
                {
                    _isOkEnabled = value;
                    OnPropertyChanged("IsOkEnabled");
                }
            }
        }

        /// <summary>
        /// Setting of HideWELVOLIA.
        /// </summary>
        public bool HideWELVOLIA { get; set; }

        /// <summary>
        /// As a field initializer, this caption is looked up once, before the constructor body
        /// runs, and is used by the validation message boxes in OnOkCommand.
        /// </summary>
        private string MsgCaption = Text.Get("UserAdministrationRes:tbNoah4");

        /// <summary>
        /// Enable state of the text boxes except the passwords.
        /// </summary>
        public bool IsTextBoxesExceptPasswordEnabled
        {
            get
            {
                return _isTextBoxesExceptPasswordEnabled;
            }
            set
            {
                if (_isTextBoxesExceptPasswordEnabled != value)
                {
                    _isTextBoxesExceptPasswordEnabled = value;
                    OnPropertyChanged("IsTextBoxesExceptPasswordEnabled");
                }
            }
        }
        /// <summary>
        /// BusinessSystemUserID control enable
        /// </summary>
        public bool IsAllowEditBusinessSystemUserID
        {
            get
            {
                return _isAllowEditBusinessSystemUserID;
            }
            set
            {
                if (_isAllowEditBusinessSystemUserID != value)
                {
                    _isAllowEditBusinessSystemUserID = value;
                    OnPropertyChanged("IsAllowEditBusinessSystemUserID");
                }
            }
        }
        /// <summary>
        /// Password control enable.
        /// </summary>
        public bool IsPasswordsEnabled
        {
            get
            {
                return _isPasswordsEnabled;
            }
            set
            {
                if (_isPasswordsEnabled != value)
                {
                    _isPasswordsEnabled = value;
                    OnPropertyChanged("IsPasswordsEnabled");
                }
            }
        }
        
        #endregion Properties

        /// <summary>
        /// Constructor for AddEditUserWindowViewModel
        /// </summary>
        public AddEditUserWindowViewModel(
            UserManager.User CurrentUser,
            UserManager.UserManager um,
            UserManager.User selectedUser,
            List<UserManager.User> users,
            List<UserManager.User> inactiveUsers,
            bool hideWELVOLIA,
            LoginProvider loginProvider)
        {
            _userManager = um;
            _currentUser = CurrentUser;

            //User Levels
            UserLevels = new List<UserLevel>();
            // The order of this list fixes the indexes used later: position 0 is Administrator, 1
            // is Level1 and 2 is Level2.
            UserLevel userLevel = new UserLevel();
            userLevel.ID = (int)RoleID.Administrator;
            userLevel.TranslatedName = Text.Get("UserAdministrationRes:tbAdministrator");
            UserLevels.Add(userLevel);

            userLevel = new UserLevel();
            userLevel.ID = (int)RoleID.Level1;
            userLevel.TranslatedName = Text.Get("UserAdministrationRes:tbLevel1");
            UserLevels.Add(userLevel);

            userLevel = new UserLevel();
            userLevel.ID = (int)RoleID.Level2;
            userLevel.TranslatedName = Text.Get("UserAdministrationRes:tbLevel2");
            UserLevels.Add(userLevel);

            Users = users;
            SelectedUser = selectedUser;
            InactiveUsers = inactiveUsers;
            _loginProvider = loginProvider;

            // Assigning a level before the branch sets _SelectedUserLevelOk for both add and edit.
            SelectedUserLevel = UserLevels[0];

            if (selectedUser == null)   //adding new user.
            {
                Caption = Text.Get("UserAdministrationRes:tbNewUser");
                //Default is Administrator
                SelectedUserLevel = UserLevels[0];
                // A new user starts with an empty signing string rather than null.
                BusinessSystemSigning = ""; 
            }
            else   //selectedUser != null, editing existing user.
            {
                Caption = Text.Get("UserAdministrationRes:tbEditUser"); 
                EditUser = true;

                // Each assignment goes through its property setter, so the validation flags are
                // filled from the stored user; a stored field that is null or empty leaves its
                // flag false.
                UserFullName = selectedUser.Name; 
                UserName = selectedUser.UserName; 
                UserInitials = selectedUser.Initials; 
                // The stored password goes into both password fields so they match; OnOkCommand
                // later compares the typed password with SelectedUser.Password to tell whether it
                // changed.
                UserPassword = selectedUser.Password;
                UserConfirmPassword = selectedUser.Password;
                // The role's RoleID is used as an index into UserLevels, so its numeric value must
                // line up with the order built above; an index outside 0 to 2 throws
                // ArgumentOutOfRangeException.
                SelectedUserLevel = UserLevels[(int)selectedUser.Role.RoleID];
                BusinessSystemUserID = selectedUser.BusinessSystemUserID;
                BusinessSystemSigning = selectedUser.BusinessSystemSigning;

                // load provider key if exist
                ProviderKey = (_userManager.GetSingleSignOnID(selectedUser.Id, _loginProvider).FirstOrDefault() ?? "").Trim();

                // The setters above usually leave OK enabled; this turns it off until a later
                // property set, such as an edit in any field, runs EnableOkButton again.
                IsOkEnabled = false;
                // UserID stays 0 when adding; OnOkCommand copies it into the new User's Id.
                UserID = selectedUser.Id;
            }

            // A non-administrator editing an existing user can change only the password, and only
            // with the SetUserPassword right. Adding a new user leaves all fields enabled, and
            // BusinessSystemUserID stays read-only for everyone except administrators.
            if (_currentUser.Role.RoleID != RoleID.Administrator)
            {
                if (selectedUser != null)
                {
                    // check if password is permitted
                    if (!_currentUser.Role.HasRight(UserRights.SetUserPassword))
                    {
                        IsPasswordsEnabled = false;
                    }
                    else
                    {
                        IsPasswordsEnabled = true;
                    }

                    // disable user edit component
                    IsTextBoxesExceptPasswordEnabled = false;

                    // A restricted editor starts with OK off; a change to a password field runs
                    // EnableOkButton again and can turn it back on.
                    IsOkEnabled = false;
                }
            }
            else
            {
                // If the current user is the administrator, allow editing of BusinessSystemUserID
                IsAllowEditBusinessSystemUserID = true;
            }

            HideWELVOLIA = hideWELVOLIA;
        }


        /// <summary>
        /// OK button command
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    // OnOkCommand closes the dialog through DialogResult, so the view must pass
                    // the dialog Window as the command parameter.
                    _okCommand = new DelegateCommand<object>(OnOkCommand);
                }
                return _okCommand;
            }
        }
        /// <summary>
        /// Cancel button command
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                {
                    _cancelButtonCommand = new DelegateCommand<object>(OnCancelCommand);
                }

                return _cancelButtonCommand;
            }
        }

        /// <summary>
        /// Handles OK button command
        /// </summary>
        /// <param name="obj"></param>
        private void OnOkCommand(object obj)
        {
            // Set only when the input matches an inactive user and the operator answers Yes; it
            // makes the save reuse that user's Id and dates.
            bool selectedInactiveUser = false;
            // Holds the latest Find result; whenever selectedInactiveUser is true, it is the
            // matched inactive user.
            UserManager.User inputWindow = null;
            try
            {
                // The Window is used only at the end, to close the dialog after a successful save.
                var addEditWindow = obj as Window;

                // Checked first, so a mismatch stops before any server call.
                if (_userPassword != _userConfirmPassword)
                {
                    MessageBox.Show(LoadText("txtPasswordNotMatch"), (string)MsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return; 
                }
                LoginSystemInf lsi = _userManager.GetLoginSystemInf();
                // Strength is enforced only for local passwords: the login system must be enabled,
                // the force flag set, and neither Active Directory nor OpenID in use.
                if (lsi.ForceStrongPassword && !lsi.UseActiveDirectory && !lsi.UseOpenID && lsi.LoginSystemEnabled && !_userManager.IsPasswordStrong(_userPassword))
                {
                    MessageBox.Show(LoadText("txtForceStrongPasswordMessage"), (string)MsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //check for duplicates with Active Users, if any . . .
                if (Users != null)
                {

                    // Active user names are matched ignoring case, so "Anna" clashes with an
                    // existing "anna".
                    string uName = _userName.ToLower();

                    //check for duplicate Username
                    if ((inputWindow = Users.Find(uu => uu.UserName.ToLower() == uName)) != null)                 
                    {
                        // When editing, a match with SelectedUser, the user being edited, is not a
                        // clash.
                        if ((!EditUser) || (EditUser && inputWindow != SelectedUser))
                        {
                            MessageBox.Show(LoadText("txtUserNameInUse"), MsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return; //early exit
                        }
                    }

                    //check for duplicate Initials.
                    if ((inputWindow = Users.Find(uu => uu.Initials == _userInitials)) != null)
                    {
                        // Initials are compared exactly, case included, unlike the user name check
                        // above.
                        if ((!EditUser) || (EditUser && inputWindow != SelectedUser))
                        {
                            MessageBox.Show(LoadText("txtDuplicatesInitials"), MsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return; //early exit
                        }
                    }

                }

                // check for duplicates in Inactive Users, if any . . .
                if (InactiveUsers != null)
                {
                    // Inactive user names are compared exactly, case included. The name is checked
                    // before the initials, and the else-if means at most one inactive match is
                    // handled.
                    if ((inputWindow = InactiveUsers.Find(uu => uu.UserName == _userName)) != null)
                    {
                        // Editing may not take over an inactive user's name, so this is a hard
                        // error.
                        if (EditUser)
                        {
                            MessageBox.Show(LoadText("txtUserNameInUse"), MsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return; //early exit
                        }
                        // When adding, the operator decides: No cancels the save, and Yes builds
                        // the saved user from the matched inactive record instead of a fresh one.
                        if (MessageBox.Show(String.Format(LoadText("txtUserNameInactive"), _userName), MsgCaption, MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
                        {
                            return; //early exit
                        }
                        selectedInactiveUser = true;
                    }
                    else if ((inputWindow = InactiveUsers.Find(uu => uu.Initials == _userInitials)) != null)
                    {
                        if (EditUser)
                        {
                            MessageBox.Show(LoadText("txtDuplicatesInitials"), MsgCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return; //early exit
                        }
                        if (MessageBox.Show(String.Format(LoadText("txtUserInitialsInactive"), _userInitials), MsgCaption, MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
                        {
                            return; //early exit
                        }
                        selectedInactiveUser = true;
                    }

                }

                //Confirm changes
                if (EditUser && MessageBox.Show(LoadText("txtReallyMakeChanges"), MsgCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    // Answering No leaves the dialog open with nothing saved.
                    return;
                }


                //proceed with add/edit
                UserManager.User user = new UserManager.User();
                // One timestamp is shared, so a new user's CreateDate and LastChangedPswd are
                // identical.
                DateTime dt = DateTime.Now;

                if (selectedInactiveUser)
                {
                    // The inactive user's Id and CreateDate carry over; LastChangedPswd moves to
                    // now only when the typed password differs from the stored one.
                    user.Id = inputWindow.Id;
                    user.CreateDate = inputWindow.CreateDate;
                    if (inputWindow.Password != _userPassword)
                    {
                        user.LastChangedPswd = dt;
                    }
                    else
                    {
                        user.LastChangedPswd = inputWindow.LastChangedPswd;
                    }
                }
                else
                {
                    // UserID is 0 when adding and the edited user's Id when editing.
                    user.Id = UserID;
                    if (EditUser)
                    {
                        user.CreateDate = SelectedUser.CreateDate;

                        if (SelectedUser.Password != _userPassword)
                        {
                            user.LastChangedPswd = DateTime.Now;
                        }
                        else
                        {
                            user.LastChangedPswd = SelectedUser.LastChangedPswd;
                        }
                    }
                    else
                    {
                        user.CreateDate = dt;
                        user.LastChangedPswd = dt;
                    }
                }
                user.Name = _userFullName;
                user.UserName = _userName;
                user.Initials = _userInitials;
                // The password is sent only for a new user or when it differs from the edited
                // user's stored one; otherwise null is sent. In the inactive-user case
                // SelectedUser is null, so the typed password is always sent.
                user.Password = ((SelectedUser == null) || ((SelectedUser != null) && (SelectedUser.Password != _userPassword)) ? _userPassword : null);
                // Every saved user is marked active, including one built from an inactive record.
                user.UserActive = true;
                user.BusinessSystemSigning = this.BusinessSystemSigning;
                user.BusinessSystemUserID = this.BusinessSystemUserID;
                // The role is looked up by casting the selected level's ID back to RoleID.
                user.Role = _userManager.GetUserRole((RoleID)SelectedUserLevel.ID);
                if (SelectedUser != null)
                {
                    // Keeps the edited user's GUID; new users and users built from an inactive
                    // record leave UserGUID unset here.
                    user.UserGUID = SelectedUser.UserGUID;
                }

                //put to server
                user.Id = _userManager.PutUser(user);
                // Id now holds the value PutUser returned, which the single sign-on call below
                // uses.
                this.User = user;

                // The provider key is stored as a one-element array even when it is empty, under
                // the login provider given to the constructor.
                _userManager.ManageSingleSignOnID(this.User.Id, new string[] { this.ProviderKey.Trim() }, _loginProvider, false);

                // Setting DialogResult closes the dialog; this line runs only when every step
                // above has succeeded.
                addEditWindow.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the server calls, is shown with its full text
                // and leaves the dialog open.
                MessageBox.Show(Text.Get("UserAdministrationRes:naException") + ": " + ex.ToString());
            }
        }

        /// <summary>
        /// Handles cancel button command
        /// </summary>
        /// <param name="obj"></param>
        private void OnCancelCommand(object obj)
        {
            (obj as Window).DialogResult = false;
        }
    }
}
