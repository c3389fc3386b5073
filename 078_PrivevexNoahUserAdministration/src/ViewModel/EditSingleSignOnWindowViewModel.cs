/*
 * Holds the OpenID client id, resource, authority and redirect URL for a single sign-on settings
 * dialog. Alongside them are the role-or-group names for the administrator, level 1 and level 2
 * user levels, and a flag allowing users to be created at logon. The constructor seeds all eight
 * properties from its arguments through the setters, and each setter stores the value and raises
 * change notification only when it differs. OK and Cancel set DialogResult true or false on the
 * Window given as the command parameter; no value is checked or stored here.
 */
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary;
using System.Windows;

namespace Privevex.Noah.UserAdministration.ViewModel
{
    /// <summary>
    /// Uses the same command and notification pattern as the Active Directory settings view model,
    /// with four OpenID fields added.
    /// </summary>
    public class EditSingleSignOnWindowViewModel : ViewModelBase
    {
        private ICommand _okCommand;
        private ICommand _cancelButtonCommand;

        /// <summary>
        /// The OpenID settings are kept as raw strings; no format check is made on the URL or the
        /// authority.
        /// </summary>
        private string _openIDRedirectUrl;
        private string _openIDAuthority;
        private string _openIDResource;
        private string _openIDClientId;
        /// <summary>
        /// One role-or-group name for each user level, plus the logon creation flag.
        /// </summary>
        private string _roleOrGroupAdministrator;
        private string _roleOrGroupLevel1User;
        private string _roleOrGroupLevel2User;
        private bool _allowCreateUserAtLogon;

        /// <summary>
        /// Constructor for EditSingleSignOnWindowViewModel
        /// </summary>
        public EditSingleSignOnWindowViewModel(string openIDClientId, string openIDResource, string openIDAuthority, string openIDRedirectUrl, string roleOrGroupAdministrator, string roleOrGroupLevel1User, string roleOrGroupLevel2User, bool allowCreateUserAtLogon)
        {
            // The constructor takes client id, resource, authority and redirect URL in that order,
            // which differs from the field declaration order, so positional callers must follow
            // the parameter list.
            this.OpenIDClientId = openIDClientId;
            this.OpenIDResource = openIDResource;
            this.OpenIDAuthority = openIDAuthority;
            this.OpenIDRedirectUrl = openIDRedirectUrl;
            this.RoleOrGroupAdministrator = roleOrGroupAdministrator;
            this.RoleOrGroupLevel1User = roleOrGroupLevel1User;
            this.RoleOrGroupLevel2User = roleOrGroupLevel2User;
            this.AllowCreateUserAtLogon = allowCreateUserAtLogon;
        }

        #region Commands

        /// <summary>
        /// OK button command
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    // OnOkCommand casts the parameter with as, so the view must pass the dialog
                    // Window; any other parameter gives a null reference when DialogResult is set.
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
                    // Cancel closes with DialogResult false but leaves any typed values in the
                    // properties, so DialogResult alone marks whether they were confirmed.
                    _cancelButtonCommand = new DelegateCommand<object>(OnCancelCommand);
                }

                return _cancelButtonCommand;
            }
        }

        #endregion Commands

        #region Privates

        /// <summary>
        /// Handles OK button command
        /// </summary>
        /// <param name="obj"></param>
        private void OnOkCommand(object obj)
        {
            (obj as Window).DialogResult = true;
        }

        /// <summary>
        /// Handles cancel button command
        /// </summary>
        /// <param name="obj"></param>
        private void OnCancelCommand(object obj)
        {
            (obj as Window).DialogResult = false;
        }
        #endregion Privates

        #region Properties


        /// <summary>
        /// The authority is stored exactly as given; the setter neither trims nor validates it.
        /// </summary>
        public string OpenIDAuthority
        {
            get
            {
                return _openIDAuthority;
            }
            set
            {
                if (_openIDAuthority != value)
                {
                    _openIDAuthority = value;
                    OnPropertyChanged("OpenIDAuthority");
                }
            }
        }

        /// <summary>
        /// The resource is kept as a plain string and raises OnPropertyChanged only when it
        /// changes.
        /// </summary>
        public string OpenIDResource
        {
            get
            {
                return _openIDResource;
            }
            set
            {
                if (_openIDResource != value)
                {
                    _openIDResource = value;
                    OnPropertyChanged("OpenIDResource");
                }
            }
        }


        /// <summary>
        /// The client id follows the same pattern: stored unchanged, with notification only on a
        /// new value.
        /// </summary>
        public string OpenIDClientId
        {
            get
            {
                return _openIDClientId;
            }
            set
            {
                if (_openIDClientId != value)
                {
                    _openIDClientId = value;
                    OnPropertyChanged("OpenIDClientId");
                }
            }
        }

        /// <summary>
        /// The redirect URL is stored as typed, including null or empty, and is not parsed as a
        /// URI.
        /// </summary>
        public string OpenIDRedirectUrl
        {
            get
            {
                return _openIDRedirectUrl;
            }
            set
            {
                if (_openIDRedirectUrl != value)
                {
                    _openIDRedirectUrl = value;
                    OnPropertyChanged("OpenIDRedirectUrl");
                }
            }
        }

        /// <summary>
        /// The name string passed to OnPropertyChanged must match the property name for bindings to
        /// refresh; the same holds for the other properties.
        /// </summary>
        public string RoleOrGroupAdministrator
        {
            get
            {
                return _roleOrGroupAdministrator;
            }
            set
            {
                if (_roleOrGroupAdministrator != value)
                {
                    _roleOrGroupAdministrator = value;
                    OnPropertyChanged("RoleOrGroupAdministrator");
                }
            }
        }

        public string RoleOrGroupLevel1User
        {
            get
            {
                return _roleOrGroupLevel1User;
            }
            set
            {
                if (_roleOrGroupLevel1User != value)
                {
                    _roleOrGroupLevel1User = value;
                    OnPropertyChanged("RoleOrGroupLevel1User");
                }
            }
        }

        public string RoleOrGroupLevel2User
        {
            get
            {
                return _roleOrGroupLevel2User;
            }
            set
            {
                if (_roleOrGroupLevel2User != value)
                {
                    _roleOrGroupLevel2User = value;
                    OnPropertyChanged("RoleOrGroupLevel2User");
                }
            }
        }

        /// <summary>
        /// The flag is passed through unchanged; this class attaches no behaviour to it.
        /// </summary>
        public bool AllowCreateUserAtLogon
        {
            get
            {
                return _allowCreateUserAtLogon;
            }
            set
            {
                if (_allowCreateUserAtLogon != value)
                {
                    _allowCreateUserAtLogon = value;
                    OnPropertyChanged("AllowCreateUserAtLogon");
                }
            }
        }

        #endregion Properties
    }
}
