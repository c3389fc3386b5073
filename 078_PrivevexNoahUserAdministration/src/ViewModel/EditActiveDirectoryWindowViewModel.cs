/*
 * Holds, for a settings dialog, the Active Directory role-or-group names for the administrator,
 * level 1 and level 2 user levels, plus a flag allowing users to be created at logon. The
 * constructor seeds the four properties from its arguments, bindings then change them, and each
 * setter raises change notification only when the value differs. OK and Cancel only set
 * DialogResult on the Window passed as the command parameter, so nothing here stores or checks the
 * values.
 */
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary;
using System.Windows;
using PRIVEVEX.Noah.CommonUtil;
using NoahSystemCS_SharedLib;

namespace Privevex.Noah.UserAdministration.ViewModel
{
    /// <summary>
    /// The values live only in this instance's properties and are not validated; any string,
    /// including null or empty, is accepted.
    /// </summary>
    public class EditActiveDirectoryWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each command is created on the first read of its property and then reused.
        /// </summary>
        private ICommand _okCommand;
        private ICommand _cancelButtonCommand;

        private string _roleOrGroupAdministrator;
        private string _roleOrGroupLevel1User;
        private string _roleOrGroupLevel2User;
        private bool _allowCreateUserAtLogon;

        /// <summary>
        /// Constructor for EditActiveDirectoryWindowViewModel
        /// </summary>
        public EditActiveDirectoryWindowViewModel(string roleOrGroupAdministrator, string roleOrGroupLevel1User, string roleOrGroupLevel2User, bool allowCreateUserAtLogon)
        {
            // Assigned through the setters, so the values are stored and change notifications are
            // raised the same way as for edits from the view.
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
                    // Cancel closes with DialogResult false, yet the properties keep whatever was
                    // typed, so only DialogResult separates confirmed edits from discarded ones.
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
