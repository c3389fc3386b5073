/*
 * Backs a WPF user-administration screen. It loads users, the rights of the Level 1 and Level 2
 * roles, and the login-system settings through UserManager, shows them as bindable properties, and
 * writes them back in SaveData. Editable setters raise one of two dirty flags and enable OK and
 * Apply, while the Is...Enabled properties only decide which controls the view lets the user
 * touch. The constructor pushes stored values into the properties first and then clears the dirty
 * flags those setters raised. It enables controls only for an administrator whose role holds
 * ViewNoahRelatedActions. Adding, editing and deleting users go through modal dialogs followed by
 * a list reload, and saved login settings are rolled back when VerifyAdminLogonIsPossible fails,
 * with changes written to the HIPAA activity log when BusinessAPI has it enabled.
 */
using Privevex.Noah.BusinessAPI;
using PRIVEVEX.Noah.CommonUtil;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using UserManager;
using CoreUtil;

namespace Privevex.Noah.UserAdministration.ViewModel
{
    using System.IO;

    using BusinessSystemExternalControlsLibrary;
    using BusinessSystemExternalControlsLibrary.Controls;

    /// <summary>
    /// Holds all state for one administration screen. Built with a null BusinessAPI, it only
    /// disables every control and loads nothing.
    /// </summary>
    public class AdminCtrlViewModel : ViewModelBase
    {
        /// <summary>
        /// Display names for the three roles, filled by GetUserRoleNames. GetUsers indexes this
        /// array by the numeric value of each user's RoleID, so that value must lie in 0..2.
        /// </summary>
        private string[] UserRoleNames = new string[3];

        /// <summary>
        /// Created in the constructor from the BusinessAPI. Every read and write of users, roles
        /// and login settings in this class goes through this instance.
        /// </summary>
        private UserManager.UserManager userManager;

        private Privevex.Noah.BusinessAPI.BusinessAPI businessAPI;

        /// <summary>
        /// Role array as returned by UserManager or by GetDefaultUserRoles. GetUserRoles and
        /// SetUserRoles only read and write entries 1 and 2, for Level 1 and Level 2, and entry 0
        /// is passed back to PutUserRoles untouched.
        /// </summary>
        private UserRole[] userRoles;

        /// <summary>
        /// Working copy of the login settings. SaveData writes the property values into it before
        /// storing, and replaces it with a snapshot when the administrator logon check fails.
        /// </summary>
        private LoginSystemInf loginSystemInf;

        /// <summary>
        /// Account of the logged-in user, loaded from UserManager by the BusinessAPI user ID.
        /// SelectedUser's setter reads its Role and Id, so it must be set before any selection is
        /// made.
        /// </summary>
        private User CurrentUser;

        /// <summary>
        /// Settings as of the last load or successful save, held as a separate LoginSystemInf
        /// instance so GetChangeInSettingsAsString can compare against it after loginSystemInf has
        /// been overwritten.
        /// </summary>
        private LoginSystemInf lastLoginSystemInf;

        /// <summary>
        /// OK and Apply start disabled and are switched by UserRightsChanged and
        /// LoginSystemInfChanged.
        /// </summary>
        private bool _isOkEnabled;

        private bool _isApplyEnabled;

        /// <summary>
        /// New starts enabled and is later set by EnableAll.
        /// </summary>
        private bool _isNewEnabled = true;

        private bool _isPasswordEnabled = true;

        /// <summary>
        /// Command fields stay null until the matching public property is first read.
        /// </summary>
        private ICommand _okCommand;

        private ICommand _applyCommand;

        private ICommand _defaultCommand;

        private ICommand _configureOpenIDCommand;

        private ICommand _configureActiveDirectoryCommand;

        private bool _isDefaultCommandEnabled = true;

        /// <summary>
        /// Rights checkboxes. A field ending in 1 belongs to the Level 1 role (userRoles[1]) and
        /// one ending in 2 to Level 2 (userRoles[2]). GetUserRoles and SetUserRoles convert each to
        /// and from one UserRights bit.
        /// </summary>
        private bool _setUserPassword1;

        private bool _setUserPassword2;

        private bool _importExportNative1;

        private bool _importExportNative2;

        private bool _importExportOther1;

        private bool _importExportOther2;

        private bool _deleteData1;

        private bool _deleteData2;

        private bool _printPatientDemoData1;

        private bool _printPatientDemoData2;

        private bool _printNoahRelatedActions1;

        private bool _printNoahRelatedActions2;

        private bool _dbAdm1;

        private bool _dbAdm2;

        private bool _setupPatientDemoData1;

        private bool _setupPatientDemoData2;

        private bool _viewActivityFile1;

        private bool _viewActivityFile2;

        /// <summary>
        /// Enable flags for the rights checkboxes, with the same 1/2 split. They start true and are
        /// changed as a group by UserLevel1EnableAll and UserLevel2EnableAll.
        /// </summary>
        private bool _isSetUserPasswordEnabled1 = true;

        private bool _isSetUserPasswordEnabled2 = true;

        private bool _isImportExportNativeEnabled1 = true;

        private bool _isImportExportNativeEnabled2 = true;

        private bool _isImportExportOtherEnabled1 = true;

        private bool _isImportExportOtherEnabled2 = true;

        private bool _isDeleteDataEnabled1 = true;

        private bool _isDeleteDataEnabled2 = true;

        private bool _isPrintPatientDemoDataEnabled1 = true;

        private bool _isPrintPatientDemoDataEnabled2 = true;

        private bool _isPrintNoahRelatedActionsEnabled1 = true;

        private bool _isPrintNoahRelatedActionsEnabled2 = true;

        private bool _isDbAdmEnabled1 = true;

        private bool _isDbAdmEnabled2 = true;

        private bool _isSetupPatientDemoDataEnabled1 = true;

        private bool _isSetupPatientDemoDataEnabled2 = true;

        private bool _isViewActivityFileEnabled1 = true;

        private bool _isViewActivityFileEnabled2 = true;

        /// <summary>
        /// Raised by any change to a rights checkbox through UserRightsChanged, and cleared after
        /// SaveData has stored the roles.
        /// </summary>
        private bool UserRightsDirty;

        private ICommand _newUserCommand;

        private ICommand _editUserCommand;

        private ICommand _deleteUserCommand;

        /// <summary>
        /// Edit and Delete start disabled until SelectedUser's setter computes them.
        /// </summary>
        private bool _isEditEnabled;

        private bool _isDeleteEnabled;

        /// <summary>
        /// Active users shown in the list, rebuilt by GetUsers with service-app logins and inactive
        /// accounts removed.
        /// </summary>
        private List<User> _users;

        private User _selectedUser;

        /// <summary>
        /// Inactive accounts split off by GetUsers. They are handed to the add/edit dialog together
        /// with the active list.
        /// </summary>
        public List<User> InactiveUsers;

        private bool _disableLoginSystem;

        /// <summary>
        /// Kept as text so the view can bind a text box. SaveData parses it to an int.
        /// </summary>
        private string _passwordExpiresAfter;

        private bool _forcePasswordChange;

        private bool _forceStrongPassword;

        /// <summary>
        /// Radio-button pair for password expiry. Only RButNeverExpires is written to
        /// loginSystemInf.
        /// </summary>
        private bool _rButNeverExpires;

        private bool _rButExpiresAfter;

        /// <summary>
        /// Starts true and is set outright by LogonAdmEnableAll.
        /// </summary>
        private bool _isDisableLoginSystemEnabled = true;

        /// <summary>
        /// The three login-type flags. They are read from loginSystemInf in UpdateLogonAdmTab and
        /// stored back unchanged in SaveData.
        /// </summary>
        private bool _useTorreRexin;

        private bool _useActiveDirectory;

        private bool _useOpenID;

        /// <summary>
        /// OpenID and role/group text settings. They are copied to and from loginSystemInf and
        /// edited through the sign-on dialogs.
        /// </summary>
        private string _openIDRedirectUrl;

        private string _openIDAuthority;

        private string _openIDResource;

        private string _openIDClientId;

        private string _roleOrGroupAdministrator;

        private string _roleOrGroupLevel1User;

        private string _roleOrGroupLevel2User;

        private bool _allowCreateUserAtLogon;

        private bool _requireExportPassword;

        private bool _requireExportNote;

        /// <summary>
        /// These enable flags start false and get their first real values in UpdateLogonAdmTab.
        /// </summary>
        private bool _isRButNeverExpiresEnabled;

        private bool _isRButExpiresAfterEnabled;

        private bool _isForcePasswordChangeEnabled;

        private bool _isForceStrongPasswordEnabled;

        private bool _isPPasswordExpiresAfterEnabled;

        private bool _isLoginTypeEnabled;

        /// <summary>
        /// Raised by any login-setting setter through LoginSystemInfChanged. SaveData writes and
        /// verifies the login settings only when it is set.
        /// </summary>
        private bool LoginSystemInfDirty;

        /// <summary>
        /// Reply to the GetWELVOLIAConfiguration command. It stays null if that command throws or
        /// returns another type.
        /// </summary>
        private Noah4WELVOLIAConfiguration wsiconfig;

        /// <summary>
        /// Text form of the Level 1 and Level 2 rights at load or at the last save. SaveData
        /// compares it with the new text to build the rights-change log entry.
        /// </summary>
        private string oldLevel1UserRights;

        private string oldLevel2UserRights;

        /// <summary>
        /// Uses a non-short-circuit OR of both dirty flags. It is true when either the rights or
        /// the login settings hold edits not yet stored by SaveData.
        /// </summary>
        public bool UnsavedData()
        {
            return this.LoginSystemInfDirty | this.UserRightsDirty;
        }

        /// <summary>
        /// Set true by every tracked edit. UserRightsChanged(false) and
        /// LoginSystemInfChanged(false) each set it false.
        /// </summary>
        public bool IsOkEnabled
        {
            get
            {
                return this._isOkEnabled;
            }

            set
            {
                if (this._isOkEnabled != value)
                {
                    this._isOkEnabled = value;
                    this.OnPropertyChanged("IsOkEnabled");
                }
            }
        }

        public bool IsApplyEnabled
        {
            get
            {
                return this._isApplyEnabled;
            }

            set
            {
                if (this._isApplyEnabled != value)
                {
                    this._isApplyEnabled = value;
                    this.OnPropertyChanged("IsApplyEnabled");
                }
            }
        }

        /// <summary>
        /// Changing the selection recomputes the Edit and Delete buttons. An administrator may edit
        /// anyone and delete anyone but themselves, and any other role may edit only their own
        /// entry, with deleting it disabled. Clearing the selection disables both buttons.
        /// CurrentUser must be non-null whenever a non-null user is assigned.
        /// </summary>
        public User SelectedUser
        {
            get
            {
                return this._selectedUser;
            }

            set
            {
                if (this._selectedUser != value)
                {
                    this._selectedUser = value;
                    if (_selectedUser != null)
                    {
                        // Example: an administrator with Id 5 selecting user 5 gets Edit on and
                        // Delete off, while selecting user 7 turns both on.
                        if (CurrentUser.Role.RoleID == RoleID.Administrator)
                        {
                            IsEditEnabled = true;
                            if (_selectedUser.Id == CurrentUser.Id)
                            {
                                IsDeleteEnabled = false;
                            }
                            else
                            {
                                IsDeleteEnabled = true;
                            }
                        }
                        else //Level 1 or 2
                        {
                            IsEditEnabled = true;
                            if (_selectedUser.Id == CurrentUser.Id) //For level 1 and 2 users only allow edit of own info
                            {
                                IsEditEnabled = true;
                                IsDeleteEnabled = false;
                            }
                            else
                            {
                                IsEditEnabled = false;
                            }
                        }
                    }
                    else
                    {
                        IsEditEnabled = false;
                        IsDeleteEnabled = false;
                    }

                    this.OnPropertyChanged("SelectedUser");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the SetUserPassword bit. Like every rights checkbox, a real change
        /// marks the rights dirty and enables OK and Apply before notifying the view, and that
        /// includes changes made while loading through SetUserRoles.
        /// </summary>
        public bool SetUserPassword1
        {
            get
            {
                return this._setUserPassword1;
            }

            set
            {
                if (this._setUserPassword1 != value)
                {
                    this._setUserPassword1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("SetUserPassword1");
                }
            }
        }

        /// <summary>
        /// Level 2 counterpart of SetUserPassword1, written into userRoles[2] by GetUserRoles.
        /// </summary>
        public bool SetUserPassword2
        {
            get
            {
                return this._setUserPassword2;
            }

            set
            {
                if (this._setUserPassword2 != value)
                {
                    this._setUserPassword2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("SetUserPassword2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the ImpExpNativeNoahFormat bit. The matching 2 property does the
        /// same for Level 2.
        /// </summary>
        public bool ImportExportNative1
        {
            get
            {
                return this._importExportNative1;
            }

            set
            {
                if (this._importExportNative1 != value)
                {
                    this._importExportNative1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("ImportExportNative1");
                }
            }
        }

        public bool ImportExportNative2
        {
            get
            {
                return this._importExportNative2;
            }

            set
            {
                if (this._importExportNative2 != value)
                {
                    this._importExportNative2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("ImportExportNative2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the ImpExpOtherFormat bit.
        /// </summary>
        public bool ImportExportOther1
        {
            get
            {
                return this._importExportOther1;
            }

            set
            {
                if (this._importExportOther1 != value)
                {
                    this._importExportOther1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("ImportExportOther1");
                }
            }
        }

        public bool ImportExportOther2
        {
            get
            {
                return this._importExportOther2;
            }

            set
            {
                if (this._importExportOther2 != value)
                {
                    this._importExportOther2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("ImportExportOther2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the DeleteData bit.
        /// </summary>
        public bool DeleteData1
        {
            get
            {
                return this._deleteData1;
            }

            set
            {
                if (this._deleteData1 != value)
                {
                    this._deleteData1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("DeleteData1");
                }
            }
        }

        public bool DeleteData2
        {
            get
            {
                return this._deleteData2;
            }

            set
            {
                if (this._deleteData2 != value)
                {
                    this._deleteData2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("DeleteData2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the PrintClientDemographicData bit.
        /// </summary>
        public bool PrintPatientDemoData1
        {
            get
            {
                return this._printPatientDemoData1;
            }

            set
            {
                if (this._printPatientDemoData1 != value)
                {
                    this._printPatientDemoData1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("PrintPatientDemoData1");
                }
            }
        }

        public bool PrintPatientDemoData2
        {
            get
            {
                return this._printPatientDemoData2;
            }

            set
            {
                if (this._printPatientDemoData2 != value)
                {
                    this._printPatientDemoData2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("PrintPatientDemoData2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox stored as the ViewNoahRelatedActions bit. GetDifferenceInRoles never
        /// lists this right as revoked.
        /// </summary>
        public bool PrintNoahRelatedActions1
        {
            get
            {
                return this._printNoahRelatedActions1;
            }

            set
            {
                if (this._printNoahRelatedActions1 != value)
                {
                    this._printNoahRelatedActions1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("PrintNoahRelatedActions1");
                }
            }
        }

        public bool PrintNoahRelatedActions2
        {
            get
            {
                return this._printNoahRelatedActions2;
            }

            set
            {
                if (this._printNoahRelatedActions2 != value)
                {
                    this._printNoahRelatedActions2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("PrintNoahRelatedActions2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox stored as the InstUInstModules bit.
        /// </summary>
        public bool DbAdm1
        {
            get
            {
                return this._dbAdm1;
            }

            set
            {
                if (this._dbAdm1 != value)
                {
                    this._dbAdm1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("DbAdm1");
                }
            }
        }

        public bool DbAdm2
        {
            get
            {
                return this._dbAdm2;
            }

            set
            {
                if (this._dbAdm2 != value)
                {
                    this._dbAdm2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("DbAdm2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the SetupClientDemographicData bit.
        /// </summary>
        public bool SetupPatientDemoData1
        {
            get
            {
                return this._setupPatientDemoData1;
            }

            set
            {
                if (this._setupPatientDemoData1 != value)
                {
                    this._setupPatientDemoData1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("SetupPatientDemoData1");
                }
            }
        }

        public bool SetupPatientDemoData2
        {
            get
            {
                return this._setupPatientDemoData2;
            }

            set
            {
                if (this._setupPatientDemoData2 != value)
                {
                    this._setupPatientDemoData2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("SetupPatientDemoData2");
                }
            }
        }

        /// <summary>
        /// Level 1 checkbox for the ViewActivityLogFile bit.
        /// </summary>
        public bool ViewActivityFile1
        {
            get
            {
                return this._viewActivityFile1;
            }

            set
            {
                if (this._viewActivityFile1 != value)
                {
                    this._viewActivityFile1 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("ViewActivityFile1");
                }
            }
        }

        public bool ViewActivityFile2
        {
            get
            {
                return this._viewActivityFile2;
            }

            set
            {
                if (this._viewActivityFile2 != value)
                {
                    this._viewActivityFile2 = value;
                    this.UserRightsChanged(true);
                    this.OnPropertyChanged("ViewActivityFile2");
                }
            }
        }

        /// <summary>
        /// Enables the button that loads default role rights. EnableAll switches it together with
        /// the other controls.
        /// </summary>
        public bool IsDefaultCommandEnabled
        {
            get
            {
                return this._isDefaultCommandEnabled;
            }

            set
            {
                if (this._isDefaultCommandEnabled != value)
                {
                    this._isDefaultCommandEnabled = value;
                    this.OnPropertyChanged("IsDefaultCommandEnabled");
                }
            }
        }

        /// <summary>
        /// Enable state of the Level 1 SetUserPassword checkbox. This and the other Is...Enabled1/2
        /// properties only notify the view and never touch the dirty flags.
        /// </summary>
        public bool IsSetUserPasswordEnabled1
        {
            get
            {
                return this._isSetUserPasswordEnabled1;
            }

            set
            {
                if (this._isSetUserPasswordEnabled1 != value)
                {
                    this._isSetUserPasswordEnabled1 = value;
                    this.OnPropertyChanged("IsSetUserPasswordEnabled1");
                }
            }
        }

        public bool IsSetUserPasswordEnabled2
        {
            get
            {
                return this._isSetUserPasswordEnabled2;
            }

            set
            {
                if (this._isSetUserPasswordEnabled2 != value)
                {
                    this._isSetUserPasswordEnabled2 = value;
                    this.OnPropertyChanged("IsSetUserPasswordEnabled2");
                }
            }
        }

        public bool IsImportExportNativeEnabled1
        {
            get
            {
                return this._isImportExportNativeEnabled1;
            }

            set
            {
                if (this._isImportExportNativeEnabled1 != value)
                {
                    this._isImportExportNativeEnabled1 = value;
                    this.OnPropertyChanged("IsImportExportNativeEnabled1");
                }
            }
        }

        public bool IsImportExportNativeEnabled2
        {
            get
            {
                return this._isImportExportNativeEnabled2;
            }

            set
            {
                if (this._isImportExportNativeEnabled2 != value)
                {
                    this._isImportExportNativeEnabled2 = value;
                    this.OnPropertyChanged("IsImportExportNativeEnabled2");
                }
            }
        }

        public bool IsImportExportOtherEnabled1
        {
            get
            {
                return this._isImportExportOtherEnabled1;
            }

            set
            {
                if (this._isImportExportOtherEnabled1 != value)
                {
                    this._isImportExportOtherEnabled1 = value;
                    this.OnPropertyChanged("IsImportExportOtherEnabled1");
                }
            }
        }

        public bool IsImportExportOtherEnabled2
        {
            get
            {
                return this._isImportExportOtherEnabled2;
            }

            set
            {
                if (this._isImportExportOtherEnabled2 != value)
                {
                    this._isImportExportOtherEnabled2 = value;
                    this.OnPropertyChanged("IsImportExportOtherEnabled2");
                }
            }
        }

        public bool IsDeleteDataEnabled1
        {
            get
            {
                return this._isDeleteDataEnabled1;
            }

            set
            {
                if (this._isDeleteDataEnabled1 != value)
                {
                    this._isDeleteDataEnabled1 = value;
                    this.OnPropertyChanged("IsDeleteDataEnabled1");
                }
            }
        }

        public bool IsDeleteDataEnabled2
        {
            get
            {
                return this._isDeleteDataEnabled2;
            }

            set
            {
                if (this._isDeleteDataEnabled2 != value)
                {
                    this._isDeleteDataEnabled2 = value;
                    this.OnPropertyChanged("IsDeleteDataEnabled2");
                }
            }
        }

        public bool IsPrintPatientDemoDataEnabled1
        {
            get
            {
                return this._isPrintPatientDemoDataEnabled1;
            }

            set
            {
                if (this._isPrintPatientDemoDataEnabled1 != value)
                {
                    this._isPrintPatientDemoDataEnabled1 = value;
                    this.OnPropertyChanged("IsPrintPatientDemoDataEnabled1");
                }
            }
        }

        public bool IsPrintPatientDemoDataEnabled2
        {
            get
            {
                return this._isPrintPatientDemoDataEnabled2;
            }

            set
            {
                if (this._isPrintPatientDemoDataEnabled2 != value)
                {
                    this._isPrintPatientDemoDataEnabled2 = value;
                    this.OnPropertyChanged("IsPrintPatientDemoDataEnabled2");
                }
            }
        }

        public bool IsPrintNoahRelatedActionsEnabled1
        {
            get
            {
                return this._isPrintNoahRelatedActionsEnabled1;
            }

            set
            {
                if (this._isPrintNoahRelatedActionsEnabled1 != value)
                {
                    this._isPrintNoahRelatedActionsEnabled1 = value;
                    this.OnPropertyChanged("IsPrintNoahRelatedActionsEnabled1");
                }
            }
        }

        public bool IsPrintNoahRelatedActionsEnabled2
        {
            get
            {
                return this._isPrintNoahRelatedActionsEnabled2;
            }

            set
            {
                if (this._isPrintNoahRelatedActionsEnabled2 != value)
                {
                    this._isPrintNoahRelatedActionsEnabled2 = value;
                    this.OnPropertyChanged("IsPrintNoahRelatedActionsEnabled2");
                }
            }
        }

        public bool IsDbAdmEnabled1
        {
            get
            {
                return this._isDbAdmEnabled1;
            }

            set
            {
                if (this._isDbAdmEnabled1 != value)
                {
                    this._isDbAdmEnabled1 = value;
                    this.OnPropertyChanged("IsDbAdmEnabled1");
                }
            }
        }

        public bool IsDbAdmEnabled2
        {
            get
            {
                return this._isDbAdmEnabled2;
            }

            set
            {
                if (this._isDbAdmEnabled2 != value)
                {
                    this._isDbAdmEnabled2 = value;
                    this.OnPropertyChanged("IsDbAdmEnabled2");
                }
            }
        }

        public bool IsSetupPatientDemoDataEnabled1
        {
            get
            {
                return this._isSetupPatientDemoDataEnabled1;
            }

            set
            {
                if (this._isSetupPatientDemoDataEnabled1 != value)
                {
                    this._isSetupPatientDemoDataEnabled1 = value;
                    this.OnPropertyChanged("IsSetupPatientDemoDataEnabled1");
                }
            }
        }

        public bool IsSetupPatientDemoDataEnabled2
        {
            get
            {
                return this._isSetupPatientDemoDataEnabled2;
            }

            set
            {
                if (this._isSetupPatientDemoDataEnabled2 != value)
                {
                    this._isSetupPatientDemoDataEnabled2 = value;
                    this.OnPropertyChanged("IsSetupPatientDemoDataEnabled2");
                }
            }
        }

        public bool IsViewActivityFileEnabled1
        {
            get
            {
                return this._isViewActivityFileEnabled1;
            }

            set
            {
                if (this._isViewActivityFileEnabled1 != value)
                {
                    this._isViewActivityFileEnabled1 = value;
                    this.OnPropertyChanged("IsViewActivityFileEnabled1");
                }
            }
        }

        public bool IsViewActivityFileEnabled2
        {
            get
            {
                return this._isViewActivityFileEnabled2;
            }

            set
            {
                if (this._isViewActivityFileEnabled2 != value)
                {
                    this._isViewActivityFileEnabled2 = value;
                    this.OnPropertyChanged("IsViewActivityFileEnabled2");
                }
            }
        }

        /// <summary>
        /// Besides marking the login settings dirty, a change reruns UpdateEnableDisableLogic,
        /// because the password controls' enable states depend on this flag.
        /// </summary>
        public bool DisableLoginSystem
        {
            get
            {
                return this._disableLoginSystem;
            }

            set
            {
                if (this._disableLoginSystem != value)
                {
                    this._disableLoginSystem = value;
                    this.OnPropertyChanged("DisableLoginSystem");
                    this.LoginSystemInfChanged(true);
                    this.OnPropertyChanged("DisableLoginSystem");
                    this.UpdateEnableDisableLogic();
                }
            }
        }

        /// <summary>
        /// Controlled only by LogonAdmEnableAll, unlike the password controls, which also follow
        /// DisableLoginSystem.
        /// </summary>
        public bool IsDisableLoginSystemEnabled
        {
            get
            {
                return this._isDisableLoginSystemEnabled;
            }

            set
            {
                if (this._isDisableLoginSystemEnabled != value)
                {
                    this._isDisableLoginSystemEnabled = value;
                    this.OnPropertyChanged("IsDisableLoginSystemEnabled");
                }
            }
        }

        /// <summary>
        /// Any text change counts as an edit. The text is only checked when SaveData parses it.
        /// </summary>
        public string PasswordExpiresAfter
        {
            get
            {
                return this._passwordExpiresAfter;
            }

            set
            {
                if (this._passwordExpiresAfter != value)
                {
                    this._passwordExpiresAfter = value;
                    this.OnPropertyChanged("PasswordExpiresAfter");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        /// <summary>
        /// Enable state of the expiry-days box. RButNeverExpires, UpdateLogonAdmTab and
        /// UpdateEnableDisableLogic set it, and LogonAdmEnableAll can only lower it.
        /// </summary>
        public bool IsPPasswordExpiresAfterEnabled
        {
            get
            {
                return this._isPPasswordExpiresAfterEnabled;
            }

            set
            {
                if (this._isPPasswordExpiresAfterEnabled != value)
                {
                    this._isPPasswordExpiresAfterEnabled = value;
                    this.OnPropertyChanged("IsPPasswordExpiresAfterEnabled");
                }
            }
        }

        /// <summary>
        /// Stored as ForcePasswordChange. The change log words this setting as the
        /// change-default-password option.
        /// </summary>
        public bool ForcePasswordChange
        {
            get
            {
                return this._forcePasswordChange;
            }

            set
            {
                if (this._forcePasswordChange != value)
                {
                    this._forcePasswordChange = value;
                    this.OnPropertyChanged("ForcePasswordChange");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool IsForcePasswordChangeEnabled
        {
            get
            {
                return this._isForcePasswordChangeEnabled;
            }

            set
            {
                if (this._isForcePasswordChangeEnabled != value)
                {
                    this._isForcePasswordChangeEnabled = value;
                    this.OnPropertyChanged("IsForcePasswordChangeEnabled");
                }
            }
        }

        /// <summary>
        /// Choosing never-expires disables the days box directly. RButExpiresAfter is a separate
        /// property and is not changed here.
        /// </summary>
        public bool RButNeverExpires
        {
            get
            {
                return this._rButNeverExpires;
            }

            set
            {
                if (this._rButNeverExpires != value)
                {
                    this._rButNeverExpires = value;
                    this.IsPPasswordExpiresAfterEnabled = !value;
                    this.OnPropertyChanged("RButNeverExpires");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool IsRButNeverExpiresEnabled
        {
            get
            {
                return this._isRButNeverExpiresEnabled;
            }

            set
            {
                if (this._isRButNeverExpiresEnabled != value)
                {
                    this._isRButNeverExpiresEnabled = value;
                    this.OnPropertyChanged("IsRButNeverExpiresEnabled");
                }
            }
        }

        /// <summary>
        /// Only marks the settings dirty. SaveData stores RButNeverExpires alone, so this flag's
        /// value is not itself written to loginSystemInf.
        /// </summary>
        public bool RButExpiresAfter
        {
            get
            {
                return this._rButExpiresAfter;
            }

            set
            {
                if (this._rButExpiresAfter != value)
                {
                    this._rButExpiresAfter = value;
                    this.OnPropertyChanged("RButExpiresAfter");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        /// <summary>
        /// Setting this leaves UseActiveDirectory and UseOpenID as they are, and SaveData stores
        /// all three as given. Each login-type setter raises notices for IsADConfigEnabled and
        /// IsOpenIDConfigEnabled, since those computed properties read these flags.
        /// </summary>
        public bool UseTorreRexin
        {
            get
            {
                return this._useTorreRexin;
            }

            set
            {
                if (this._useTorreRexin != value)
                {
                    this._useTorreRexin = value;
                    this.OnPropertyChanged("IsADConfigEnabled");
                    this.OnPropertyChanged("IsOpenIDConfigEnabled");
                    this.OnPropertyChanged("UseTorreRexin");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool UseActiveDirectory
        {
            get
            {
                return this._useActiveDirectory;
            }

            set
            {
                if (this._useActiveDirectory != value)
                {
                    this._useActiveDirectory = value;
                    this.OnPropertyChanged("IsADConfigEnabled");
                    this.OnPropertyChanged("IsOpenIDConfigEnabled");
                    this.OnPropertyChanged("UseActiveDirectory");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool UseOpenID
        {
            get
            {
                return this._useOpenID;
            }

            set
            {
                if (this._useOpenID != value)
                {
                    this._useOpenID = value;
                    this.OnPropertyChanged("IsADConfigEnabled");
                    this.OnPropertyChanged("IsOpenIDConfigEnabled");
                    this.OnPropertyChanged("UseOpenID");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        /// <summary>
        /// The OpenID values are normally filled by OnConfigureOpenIDCommand. Only a changed value
        /// marks the settings dirty.
        /// </summary>
        public string OpenIDRedirectUrl
        {
            get
            {
                return this._openIDRedirectUrl;
            }

            set
            {
                if (this._openIDRedirectUrl != value)
                {
                    this._openIDRedirectUrl = value;
                    this.OnPropertyChanged("OpenIDRedirectUrl");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public string OpenIDAuthority
        {
            get
            {
                return this._openIDAuthority;
            }

            set
            {
                if (this._openIDAuthority != value)
                {
                    this._openIDAuthority = value;
                    this.OnPropertyChanged("OpenIDAuthority");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public string OpenIDResource
        {
            get
            {
                return this._openIDResource;
            }

            set
            {
                if (this._openIDResource != value)
                {
                    this._openIDResource = value;
                    this.OnPropertyChanged("OpenIDResource");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public string OpenIDClientId
        {
            get
            {
                return this._openIDClientId;
            }

            set
            {
                if (this._openIDClientId != value)
                {
                    this._openIDClientId = value;
                    this.OnPropertyChanged("OpenIDClientId");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        /// <summary>
        /// Role/group mapping values shared by the Active Directory and OpenID dialogs. They are
        /// stored with the rest of the login settings.
        /// </summary>
        public string RoleOrGroupAdministrator
        {
            get
            {
                return this._roleOrGroupAdministrator;
            }

            set
            {
                if (this._roleOrGroupAdministrator != value)
                {
                    this._roleOrGroupAdministrator = value;
                    this.OnPropertyChanged("RoleOrGroupAdministrator");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public string RoleOrGroupLevel1User
        {
            get
            {
                return this._roleOrGroupLevel1User;
            }

            set
            {
                if (this._roleOrGroupLevel1User != value)
                {
                    this._roleOrGroupLevel1User = value;
                    this.OnPropertyChanged("RoleOrGroupLevel1User");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public string RoleOrGroupLevel2User
        {
            get
            {
                return this._roleOrGroupLevel2User;
            }

            set
            {
                if (this._roleOrGroupLevel2User != value)
                {
                    this._roleOrGroupLevel2User = value;
                    this.OnPropertyChanged("RoleOrGroupLevel2User");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        /// <summary>
        /// Passed into and read back from both sign-on dialogs.
        /// </summary>
        public bool AllowCreateUserAtLogon
        {
            get
            {
                return this._allowCreateUserAtLogon;
            }

            set
            {
                if (this._allowCreateUserAtLogon != value)
                {
                    this._allowCreateUserAtLogon = value;
                    this.OnPropertyChanged("AllowCreateUserAtLogon");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        /// <summary>
        /// The export requirement flags are saved with the login settings and reported in the
        /// change-log text.
        /// </summary>
        public bool RequireExportPassword
        {
            get
            {
                return this._requireExportPassword;
            }

            set
            {
                if (this._requireExportPassword != value)
                {
                    this._requireExportPassword = value;
                    this.OnPropertyChanged("RequireExportPassword");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool RequireExportNote
        {
            get
            {
                return this._requireExportNote;
            }

            set
            {
                if (this._requireExportNote != value)
                {
                    this._requireExportNote = value;
                    this.OnPropertyChanged("RequireExportNote");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool IsRButExpiresAfterEnabled
        {
            get
            {
                return this._isRButExpiresAfterEnabled;
            }

            set
            {
                if (this._isRButExpiresAfterEnabled != value)
                {
                    this._isRButExpiresAfterEnabled = value;
                    this.OnPropertyChanged("IsRButExpiresAfterEnabled");
                }
            }
        }

        /// <summary>
        /// Stored as ForceStrongPassword and reported as the strong-password option in the change
        /// log.
        /// </summary>
        public bool ForceStrongPassword
        {
            get
            {
                return this._forceStrongPassword;
            }

            set
            {
                if (this._forceStrongPassword != value)
                {
                    this._forceStrongPassword = value;
                    this.OnPropertyChanged("ForceStrongPassword");
                    this.LoginSystemInfChanged(true);
                }
            }
        }

        public bool IsForceStrongPasswordEnabled
        {
            get
            {
                return this._isForceStrongPasswordEnabled;
            }

            set
            {
                if (this._isForceStrongPasswordEnabled != value)
                {
                    this._isForceStrongPasswordEnabled = value;
                    this.OnPropertyChanged("IsForceStrongPasswordEnabled");
                }
            }
        }

        /// <summary>
        /// Set only through LogonAdmEnableAll. IsADConfigEnabled and IsOpenIDConfigEnabled combine
        /// it with the chosen login type.
        /// </summary>
        public bool IsLoginTypeEnabled
        {
            get
            {
                return this._isLoginTypeEnabled;
            }

            set
            {
                if (this._isLoginTypeEnabled != value)
                {
                    this._isLoginTypeEnabled = value;
                    this.OnPropertyChanged("IsLoginTypeEnabled");
                }
            }
        }

        /// <summary>
        /// Computed with no backing field. Example: UseActiveDirectory true with IsLoginTypeEnabled
        /// false gives false, so the Active Directory settings stay locked.
        /// </summary>
        public bool IsADConfigEnabled
        {
            get
            {
                return UseActiveDirectory && IsLoginTypeEnabled;
            }
        }

        /// <summary>
        /// Same rule as IsADConfigEnabled, but for OpenID.
        /// </summary>
        public bool IsOpenIDConfigEnabled
        {
            get
            {
                return UseOpenID && IsLoginTypeEnabled;
            }
        }

        /// <summary>
        /// The setter compares references, so only assigning a different list instance notifies the
        /// view.
        /// </summary>
        public List<User> Users
        {
            get
            {
                return this._users;
            }

            set
            {
                if (this._users != value)
                {
                    this._users = value;
                    this.OnPropertyChanged("Users");
                }
            }
        }

        /// <summary>
        /// Computed by SelectedUser's setter. DisableButtos clears it together with
        /// IsDeleteEnabled.
        /// </summary>
        public bool IsEditEnabled
        {
            get
            {
                return this._isEditEnabled;
            }

            set
            {
                if (this._isEditEnabled != value)
                {
                    this._isEditEnabled = value;
                    this.OnPropertyChanged("IsEditEnabled");
                }
            }
        }

        public bool IsDeleteEnabled
        {
            get
            {
                return this._isDeleteEnabled;
            }

            set
            {
                if (this._isDeleteEnabled != value)
                {
                    this._isDeleteEnabled = value;
                    this.OnPropertyChanged("IsDeleteEnabled");
                }
            }
        }

        /// <summary>
        /// Switched by EnableAll along with the rights and login controls.
        /// </summary>
        public bool IsNewEnabled
        {
            get
            {
                return this._isNewEnabled;
            }

            set
            {
                if (this._isNewEnabled != value)
                {
                    this._isNewEnabled = value;
                    this.OnPropertyChanged("IsNewEnabled");
                }
            }
        }

        public bool IsPasswordEnabled
        {
            get
            {
                return this._isPasswordEnabled;
            }

            set
            {
                if (this._isPasswordEnabled != value)
                {
                    this._isPasswordEnabled = value;
                    this.OnPropertyChanged("IsPasswordEnabled");
                }
            }
        }

        /// <summary>
        /// Each command is created on first read, and the same instance is returned afterwards.
        /// </summary>
        public ICommand NewUserCommand
        {
            get
            {
                if (this._newUserCommand == null)
                {
                    this._newUserCommand = new DelegateCommand<object>(this.OnNewUserCommand);
                }

                return this._newUserCommand;
            }
        }

        public ICommand EditUserCommand
        {
            get
            {
                if (this._editUserCommand == null)
                {
                    this._editUserCommand = new DelegateCommand<object>(this.OnEditUserCommand);
                }

                return this._editUserCommand;
            }
        }

        public ICommand DeleteUserCommand
        {
            get
            {
                if (this._deleteUserCommand == null)
                {
                    this._deleteUserCommand = new DelegateCommand<object>(this.OnDeleteUserCommand);
                }

                return this._deleteUserCommand;
            }
        }

        /// <summary>
        /// OK and Apply use handlers that both call SaveData and nothing else.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                if (this._okCommand == null)
                {
                    this._okCommand = new DelegateCommand<object>(this.OnOkCommand);
                }

                return this._okCommand;
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                if (this._applyCommand == null)
                {
                    this._applyCommand = new DelegateCommand<object>(this.OnApplyCommand);
                }

                return this._applyCommand;
            }
        }

        /// <summary>
        /// Runs OnDefaultCommand, which only fills the checkboxes.
        /// </summary>
        public ICommand DefaultCommand
        {
            get
            {
                if (this._defaultCommand == null)
                {
                    this._defaultCommand = new DelegateCommand<object>(this.OnDefaultCommand);
                }

                return this._defaultCommand;
            }
        }

        /// <summary>
        /// Opens the OpenID dialog. The ConfigureActiveDirectoryCommand below opens the Active
        /// Directory dialog.
        /// </summary>
        public ICommand ConfigureOpenIDCommand
        {
            get
            {
                if (_configureOpenIDCommand == null)
                {
                    _configureOpenIDCommand = new DelegateCommand<object>(OnConfigureOpenIDCommand);
                }

                return _configureOpenIDCommand;
            }
        }

        public ICommand ConfigureActiveDirectoryCommand
        {
            get
            {
                if (_configureActiveDirectoryCommand == null)
                {
                    _configureActiveDirectoryCommand = new DelegateCommand<object>(OnConfigureActiveDirectoryCommand);
                }

                return _configureActiveDirectoryCommand;
            }
        }

        /// <summary>
        /// Passing true marks the rights dirty and turns OK and Apply on. Passing false clears the
        /// flag and turns both buttons off, even if the login settings are still dirty.
        /// </summary>
        private void UserRightsChanged(bool Enable)
        {
            this.IsOkEnabled = Enable;
            this.IsApplyEnabled = Enable;
            this.UserRightsDirty = Enable;
        }

        /// <summary>
        /// Sets the enable state of all nine Level 1 rights checkboxes at once. It is called only
        /// from EnableAll.
        /// </summary>
        private void UserLevel1EnableAll(bool Enable)
        {
            this.IsSetUserPasswordEnabled1 = Enable;
            this.IsImportExportNativeEnabled1 = Enable;
            this.IsImportExportOtherEnabled1 = Enable;
            this.IsDeleteDataEnabled1 = Enable;
            this.IsPrintPatientDemoDataEnabled1 = Enable;
            this.IsPrintNoahRelatedActionsEnabled1 = Enable;
            this.IsDbAdmEnabled1 = Enable;
            this.IsSetupPatientDemoDataEnabled1 = Enable;
            this.IsViewActivityFileEnabled1 = Enable;
        }

        /// <summary>
        /// Level 2 counterpart of UserLevel1EnableAll.
        /// </summary>
        private void UserLevel2EnableAll(bool Enable)
        {
            this.IsSetUserPasswordEnabled2 = Enable;
            this.IsImportExportNativeEnabled2 = Enable;
            this.IsImportExportOtherEnabled2 = Enable;
            this.IsDeleteDataEnabled2 = Enable;
            this.IsPrintPatientDemoDataEnabled2 = Enable;
            this.IsPrintNoahRelatedActionsEnabled2 = Enable;
            this.IsDbAdmEnabled2 = Enable;
            this.IsSetupPatientDemoDataEnabled2 = Enable;
            this.IsViewActivityFileEnabled2 = Enable;
        }

        /// <summary>
        /// The password controls are combined with &amp;=, so false disables them but true keeps
        /// what UpdateLogonAdmTab computed. Only the disable-login checkbox and the login-type
        /// controls are set outright. Example: IsPPasswordExpiresAfterEnabled, false because
        /// never-expires is chosen, stays false after LogonAdmEnableAll(true).
        /// </summary>
        private void LogonAdmEnableAll(bool Enable)
        {
            this.IsDisableLoginSystemEnabled = Enable;
            this.IsForcePasswordChangeEnabled &= Enable;
            this.IsPPasswordExpiresAfterEnabled &= Enable;
            this.IsForceStrongPasswordEnabled &= Enable;
            this.IsRButExpiresAfterEnabled &= Enable;
            this.IsRButNeverExpiresEnabled &= Enable;
            this.IsLoginTypeEnabled = Enable;
        }

        /// <summary>
        /// Same contract as UserRightsChanged, but for the login-settings dirty flag.
        /// </summary>
        private void LoginSystemInfChanged(bool Enable)
        {
            this.IsOkEnabled = Enable;
            this.IsApplyEnabled = Enable;
            this.LoginSystemInfDirty = Enable;
        }

        /// <summary>
        /// Reads localized labels. Positions 0, 1 and 2 are what GetUsers indexes by RoleID.
        /// </summary>
        private void GetUserRoleNames()
        {
            this.UserRoleNames[0] = Text.Get("UserAdministrationRes:tbAdministrator");
            this.UserRoleNames[1] = Text.Get("UserAdministrationRes:tbLevel1");
            this.UserRoleNames[2] = Text.Get("UserAdministrationRes:tbLevel2");
        }

        /// <summary>
        /// Disables Edit and Delete. It is used after a delete, because the selected account has
        /// left the active list.
        /// </summary>
        private void DisableButtos()
        {
            this.IsEditEnabled = this.IsDeleteEnabled = false;
        }

        /// <summary>
        /// Reloads the list from UserManager and splits it. Inactive accounts move to a new
        /// InactiveUsers list, active service-app logins are dropped, and every remaining active
        /// user gets its RoleName from UserRoleNames.
        /// </summary>
        private void GetUsers()
        {
            this.Users = this.userManager.GetUserList();
            this.InactiveUsers = new List<User>();
            if (this.Users != null)
            {
                // Walks backwards so RemoveAt only shifts entries already visited. Example with [A
                // active, B inactive, C active]: i=2 keeps C, i=1 moves B to InactiveUsers and
                // removes it, and i=0 keeps A.
                for (var i = this.Users.Count - 1; i > -1; i--)
                {
                    if (this.Users[i].UserActive)
                    {
                        // The cast RoleID must be 0, 1 or 2, or the array access throws
                        // IndexOutOfRangeException.
                        this.Users[i].RoleName = this.UserRoleNames[(int)this.Users[i].Role.RoleID];
                        // Service-app logins are checked only among active users, after RoleName
                        // has been set.
                        if (NoahSystemCS_SharedLib.Util.IsServiceAppLoginName(this.Users[i].UserName))
                        {
                            this.Users.RemoveAt(i);
                        }
                    }
                    else
                    {
                        // Because of the backward walk, InactiveUsers ends up in reverse list
                        // order.
                        this.InactiveUsers.Add(this.Users[i]);
                        this.Users.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// True when any bit of Selected is set in ur. With a single-bit Selected, that is a plain
        /// membership test.
        /// </summary>
        private bool ToBool(UserRights ur, UserRights Selected)
        {
            if ((ur & Selected) == UserRights.None)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Bit when the checkbox is ticked and UserRights.None otherwise, so the results
        /// can be ORed together.
        /// </summary>
        private UserRights ToBit(bool ItemSet, UserRights Bit)
        {
            if (!ItemSet)
            {
                return UserRights.None;
            }

            return Bit;
        }

        /// <summary>
        /// Rebuilds the Rights of entries 1 and 2 from the eighteen checkboxes, changes them in the
        /// existing userRoles array, and returns that array. Example: with only SetUserPassword1
        /// and DeleteData1 ticked, userRoles[1].Rights becomes SetUserPassword | DeleteData.
        /// </summary>
        private UserRole[] GetUserRoles()
        {
            UserRights tur;

            tur = UserRights.None;

            tur |= this.ToBit(this.SetUserPassword1, UserRights.SetUserPassword);
            tur |= this.ToBit(this.ImportExportNative1, UserRights.ImpExpNativeNoahFormat);
            tur |= this.ToBit(this.ImportExportOther1, UserRights.ImpExpOtherFormat);
            tur |= this.ToBit(this.DeleteData1, UserRights.DeleteData);
            tur |= this.ToBit(this.PrintPatientDemoData1, UserRights.PrintClientDemographicData);
            // The PrintNoahRelatedActions checkbox maps to the ViewNoahRelatedActions right, and
            // DbAdm maps to InstUInstModules.
            tur |= this.ToBit(this.PrintNoahRelatedActions1, UserRights.ViewNoahRelatedActions);
            tur |= this.ToBit(this.DbAdm1, UserRights.InstUInstModules);
            tur |= this.ToBit(this.SetupPatientDemoData1, UserRights.SetupClientDemographicData);
            tur |= this.ToBit(this.ViewActivityFile1, UserRights.ViewActivityLogFile);


            // Overwrites rather than merges, so any Level 1 bit without a checkbox is cleared
            // here.
            this.userRoles[1].Rights = tur;

            tur = UserRights.None;

            tur |= this.ToBit(this.SetUserPassword2, UserRights.SetUserPassword);
            tur |= this.ToBit(this.ImportExportNative2, UserRights.ImpExpNativeNoahFormat);
            tur |= this.ToBit(this.ImportExportOther2, UserRights.ImpExpOtherFormat);
            tur |= this.ToBit(this.DeleteData2, UserRights.DeleteData);
            tur |= this.ToBit(this.PrintPatientDemoData2, UserRights.PrintClientDemographicData);
            tur |= this.ToBit(this.PrintNoahRelatedActions2, UserRights.ViewNoahRelatedActions);
            tur |= this.ToBit(this.DbAdm2, UserRights.InstUInstModules);
            tur |= this.ToBit(this.SetupPatientDemoData2, UserRights.SetupClientDemographicData);
            tur |= this.ToBit(this.ViewActivityFile2, UserRights.ViewActivityLogFile);

            // The same overwrite applies to Level 2.
            this.userRoles[2].Rights = tur;

            return this.userRoles;
        }

        /// <summary>
        /// Ignores a null array. Otherwise it pushes entries 1 and 2 into the checkboxes through
        /// their setters, which marks the rights dirty whenever a value changes, and then adopts ur
        /// as userRoles.
        /// </summary>
        private void SetUserRoles(UserRole[] ur)
        {
            if (ur != null)
            {
                UserRights tur = ur[1].Rights;

                this.SetUserPassword1 = this.ToBool(tur, UserRights.SetUserPassword);
                this.ImportExportNative1 = this.ToBool(tur, UserRights.ImpExpNativeNoahFormat);
                this.ImportExportOther1 = this.ToBool(tur, UserRights.ImpExpOtherFormat);
                this.DeleteData1 = this.ToBool(tur, UserRights.DeleteData);
                this.PrintPatientDemoData1 = this.ToBool(tur, UserRights.PrintClientDemographicData);
                this.PrintNoahRelatedActions1 = this.ToBool(tur, UserRights.ViewNoahRelatedActions);
                this.DbAdm1 = this.ToBool(tur, UserRights.InstUInstModules);
                this.SetupPatientDemoData1 = this.ToBool(tur, UserRights.SetupClientDemographicData);
                this.ViewActivityFile1 = this.ToBool(tur, UserRights.ViewActivityLogFile);

                tur = ur[2].Rights;

                this.SetUserPassword2 = this.ToBool(tur, UserRights.SetUserPassword);
                this.ImportExportNative2 = this.ToBool(tur, UserRights.ImpExpNativeNoahFormat);
                this.ImportExportOther2 = this.ToBool(tur, UserRights.ImpExpOtherFormat);
                this.DeleteData2 = this.ToBool(tur, UserRights.DeleteData);
                this.PrintPatientDemoData2 = this.ToBool(tur, UserRights.PrintClientDemographicData);
                this.PrintNoahRelatedActions2 = this.ToBool(tur, UserRights.ViewNoahRelatedActions);
                this.DbAdm2 = this.ToBool(tur, UserRights.InstUInstModules);
                this.SetupPatientDemoData2 = this.ToBool(tur, UserRights.SetupClientDemographicData);
                this.ViewActivityFile2 = this.ToBool(tur, UserRights.ViewActivityLogFile);

                // After OnDefaultCommand this makes the defaults array the one a later
                // GetUserRoles writes into and SaveData stores.
                this.userRoles = ur;
            }
        }

        /// <summary>
        /// Copies loginSystemInf into the bound properties. Every setter that sees a change marks
        /// the login settings dirty, so each caller clears that flag afterwards.
        /// </summary>
        private void UpdateLogonAdmTab()
        {
            this.PasswordExpiresAfter = this.loginSystemInf.PasswordExpiresAfter.ToString();
            this.ForcePasswordChange = this.loginSystemInf.ForcePasswordChange;
            this.ForceStrongPassword = this.loginSystemInf.ForceStrongPassword;
            this.RButNeverExpires = this.loginSystemInf.PasswordNeverExpires;
            this.RButExpiresAfter = !this.loginSystemInf.PasswordNeverExpires;
            // Set after RButNeverExpires, because its setter runs UpdateEnableDisableLogic, which
            // reads RButNeverExpires.
            this.DisableLoginSystem = !this.loginSystemInf.LoginSystemEnabled;
            // These repeat UpdateEnableDisableLogic so the enable states are right even when
            // DisableLoginSystem kept its value and its setter did not run.
            this.IsForcePasswordChangeEnabled = !this.DisableLoginSystem;
            this.IsForceStrongPasswordEnabled = !this.DisableLoginSystem;
            this.IsPPasswordExpiresAfterEnabled = !this.DisableLoginSystem && !this.loginSystemInf.PasswordNeverExpires;
            this.IsRButNeverExpiresEnabled = !this.DisableLoginSystem;
            this.IsRButExpiresAfterEnabled = !this.DisableLoginSystem;
            // Turns on UseTorreRexin when neither Active Directory nor OpenID is stored. Example:
            // all three stored flags false gives UseTorreRexin true.
            this.UseTorreRexin = this.loginSystemInf.UseTorreRexin || (this.loginSystemInf.UseActiveDirectory == false && this.loginSystemInf.UseOpenID == false);
            this.UseActiveDirectory = this.loginSystemInf.UseActiveDirectory;
            this.UseOpenID = this.loginSystemInf.UseOpenID;

            this.OpenIDClientId = this.loginSystemInf.OpenIDClientId;
            this.OpenIDResource = this.loginSystemInf.OpenIDResource;
            this.OpenIDAuthority = this.loginSystemInf.OpenIDAuthority;
            this.OpenIDRedirectUrl = this.loginSystemInf.OpenIDRedirectUrl;

            this.RoleOrGroupAdministrator = this.loginSystemInf.RoleOrGroupAdministrator;
            this.RoleOrGroupLevel1User = this.loginSystemInf.RoleOrGroupLevel1User;
            this.RoleOrGroupLevel2User = this.loginSystemInf.RoleOrGroupLevel2User;

            this.AllowCreateUserAtLogon = this.loginSystemInf.AllowCreateUserAtLogon;
            this.RequireExportPassword = this.loginSystemInf.RequireExportPassword;
            this.RequireExportNote = this.loginSystemInf.RequireExportNote;
        }

        /// <summary>
        /// Recomputes the password-control enable states. The days box needs both the login system
        /// on and an expiry chosen; the other controls need only the login system on.
        /// </summary>
        private void UpdateEnableDisableLogic()
        {
            this.IsForcePasswordChangeEnabled = !this.DisableLoginSystem;
            this.IsForceStrongPasswordEnabled = !this.DisableLoginSystem;
            this.IsPPasswordExpiresAfterEnabled = !this.DisableLoginSystem && !this.RButNeverExpires;
            this.IsRButNeverExpiresEnabled = !this.DisableLoginSystem;
            this.IsRButExpiresAfterEnabled = !this.DisableLoginSystem;
        }

        /// <summary>
        /// Single switch for every editable control. It is called from the constructor with the
        /// permission result, or with false when there is no BusinessAPI.
        /// </summary>
        private void EnableAll(bool isEnabled)
        {
            this.UserLevel1EnableAll(isEnabled);
            this.UserLevel2EnableAll(isEnabled);
            this.LogonAdmEnableAll(isEnabled);
            this.IsNewEnabled = isEnabled;
            this.IsDefaultCommandEnabled = isEnabled;
        }

        /// <summary>
        /// Chooses the login provider from the stored settings, not from unsaved property values.
        /// When both flags are set, OpenID wins because it is checked last.
        /// </summary>
        private void OnNewUserCommand(object sender)
        {
            LoginProvider loginProvider = LoginProvider.None;

            if (loginSystemInf.UseActiveDirectory)
            {
                loginProvider = LoginProvider.ActiveDirectory;
            }

            if (loginSystemInf.UseOpenID)
            {
                loginProvider = LoginProvider.OpenID;
            }

            // Passes null where OnEditUserCommand passes the selected user.
            AddEditUserWindow aeuw = new AddEditUserWindow(CurrentUser, userManager, null, _users, InactiveUsers, this.hideWELVOLIA, loginProvider);

            bool? ok = aeuw.ShowDialog();

            // A null dialog result counts as a cancel.
            if (ok ?? false)
            {
                if (this.businessAPI.HIPAALogEnabled)
                {
                    // The log text names the new account, its role ID, its initials and its full
                    // name.
                    string msg = aeuw.User.UserName + " was created with user level: " +
                        aeuw.User.Role.RoleID.ToString()
                        + ", with initials: " + aeuw.User.Initials +
                        " and full name: " + aeuw.User.Name;
                    this.businessAPI.HIPAALogUserActivity(HIPAUserActivityInf.UserCreated, msg);
                }
                // Reloads the list so the new account appears in Users.
                this.GetUsers();
            }
        }

        /// <summary>
        /// Needs a non-null selection. After the dialog it reloads the list and looks the account
        /// up again by Id, because GetUsers assigns a new list.
        /// </summary>
        private void OnEditUserCommand(object sender)
        {
            LoginProvider loginProvider = LoginProvider.None;

            if (loginSystemInf.UseActiveDirectory)
            {
                loginProvider = LoginProvider.ActiveDirectory;
            }

            if (loginSystemInf.UseOpenID)
            {
                loginProvider = LoginProvider.OpenID;
            }

            // The Id is taken before the dialog and the reload, so the lookup below does not
            // depend on the old SelectedUser reference.
            int tmp_id = this.SelectedUser.Id; // remember id in temp. variable
            AddEditUserWindow eu = new AddEditUserWindow(CurrentUser, userManager, _selectedUser, _users, InactiveUsers, this.hideWELVOLIA, loginProvider);
            
            bool? ok = eu.ShowDialog();

            if (ok ?? false)
            {
                // handle changes in HIPAA log file here
                if (this.businessAPI.HIPAALogEnabled)
                {
                    int roleChanged;
                    // roleChanged comes back as 0, 1, 2 or 3. Any value of 1 or more is logged as
                    // a role change, and 0 as a plain user change.
                    string hL = this.ChangedUserFields(this._selectedUser, eu.User, out roleChanged);
                    if (roleChanged >= 1)
                    {
                        this.businessAPI.HIPAALogUserActivity(HIPAUserActivityInf.RoleChanged, this._selectedUser.UserName + ": " + hL);
                    }

                    if (roleChanged == 0)
                    {
                        this.businessAPI.HIPAALogUserActivity(HIPAUserActivityInf.UserChanged, this._selectedUser.UserName + ": " + hL);
                    }
                }

                this.GetUsers();
            }

            // Runs even when the dialog was cancelled. If the Id is no longer in the active list,
            // the selection is left as it was.
            for (int i = 0; i < this.Users.Count; i++)
            {
                if (tmp_id == this.Users[i].Id)
                {
                    this.SelectedUser = this.Users[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Builds readable text listing the differences, plus a code. The code starts at 1, drops
        /// to 0 when the user name, full name, initials or a new non-empty password differ, and
        /// gains 2 when RoleID differs. Example: only the role changed gives 1 + 2 = 3, initials
        /// and role changed give 0 + 2 = 2, and initials alone give 0.
        /// </summary>
        private String ChangedUserFields(User oldUser, User newUser, out int roleChanged)
        {
            roleChanged = 1;

            string s = "";
            
            if (oldUser.UserName != newUser.UserName)
            {
                s = s + "User name (changed from " + oldUser.UserName 
                        + " to " + newUser.UserName + ") ";
                roleChanged = 0;
            }

            if (oldUser.Name != newUser.Name)
            {
                s = s + "Full name (changed from " + oldUser.Name
                    + " to " + newUser.Name + ") ";
                roleChanged = 0;
            }

            if (oldUser.Initials != newUser.Initials)
            {
                s = s + "Initials (changed from " + oldUser.Initials +
                    " to " + newUser.Initials + ") ";
                roleChanged = 0;
            }

            // An empty new password is treated as unchanged, and the text only says that the
            // password changed, never its value.
            if (oldUser.Password != newUser.Password && !string.IsNullOrEmpty(newUser.Password))
            {
                s = s + "Password changed ";
                roleChanged = 0;
            }

            // RoleName differences add text but never change roleChanged.
            if (oldUser.RoleName != newUser.RoleName && !string.IsNullOrEmpty(newUser.RoleName))
            {
                s = s + "Role name(changed from " + oldUser.RoleName  
                        + " to " + newUser.RoleName + ") ";
            }

            if (oldUser.Role.RoleName != newUser.Role.RoleName 
                && !string.IsNullOrEmpty(newUser.Role.RoleName))
            {
                s = s + "RoleName:(changed from " + oldUser.Role.RoleName
                        + " to " + newUser.Role.RoleName + ") ";
            }

            // Only a RoleID difference raises the code, by 2 on top of 0 or 1.
            if (oldUser.Role.RoleID != newUser.Role.RoleID)
            {
                s = s + "Role (changed from " + oldUser.Role.RoleID
                    .ToString() + " to " 
                    + newUser.Role.RoleID.ToString() + ") ";
                roleChanged += 2;
            }
            return s;
        }


        /// <summary>
        /// Deletion is soft. After a Yes answer the account is stored with UserActive false, and
        /// GetUsers then moves it to InactiveUsers.
        /// </summary>
        private void OnDeleteUserCommand(object sender)
        {
            if (MessageBox.Show(Text.Get("UserAdministrationRes:txtDeleteUser")+" "+_selectedUser.UserName, Text.Get("UserAdministrationRes:tbNoah4"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this._selectedUser.UserActive = false;
                this.userManager.PutUser(this._selectedUser);
                if (this.businessAPI.HIPAALogEnabled)
                {
                    this.businessAPI.HIPAALogUserActivity(HIPAUserActivityInf.UserDeleted, this._selectedUser.UserName+" deleted");
                }
                this.GetUsers();
                // SelectedUser still refers to the removed account, so Edit and Delete are turned
                // off explicitly.
                this.DisableButtos();
            }
        }

        /// <summary>
        /// Both OK and Apply call SaveData, which saves only the parts marked dirty.
        /// </summary>
        private void OnOkCommand(object sender)
        {
            this.SaveData();
        }

        private void OnApplyCommand(object sender)
        {
            this.SaveData();
        }

        /// <summary>
        /// Loads the default role rights into the checkboxes only. Nothing is stored until
        /// SaveData, and a null result leaves the screen unchanged.
        /// </summary>
        private void OnDefaultCommand(object sender)
        {
            UserRole[] dtmp = this.userManager.GetDefaultUserRoles();
            if (dtmp != null)
            {
                // Each checkbox that changes marks the rights dirty, which enables OK and Apply.
                this.SetUserRoles(dtmp);
            }
        }

        /// <summary>
        /// Edits the OpenID and role/group values in a modal dialog, starting from the current
        /// property values.
        /// </summary>
        private void OnConfigureOpenIDCommand(object sender)
        {
            EditSingleSignOnWindow ue = new EditSingleSignOnWindow(this.OpenIDClientId, this.OpenIDResource, this.OpenIDAuthority, this.OpenIDRedirectUrl, this.RoleOrGroupAdministrator, this.RoleOrGroupLevel1User, this.RoleOrGroupLevel2User, AllowCreateUserAtLogon);
            

            // Only an explicit true result copies values back. Each goes through its setter, so
            // only real changes mark the settings dirty.
            if (ue.ShowDialog() == true)
            {
                this.OpenIDClientId = ue.OpenIDClientId;
                this.OpenIDResource = ue.OpenIDResource;
                this.OpenIDAuthority = ue.OpenIDAuthority;
                this.OpenIDRedirectUrl = ue.OpenIDRedirectUrl;

                this.RoleOrGroupAdministrator = ue.RoleOrGroupAdministrator;
                this.RoleOrGroupLevel1User = ue.RoleOrGroupLevel1User;
                this.RoleOrGroupLevel2User = ue.RoleOrGroupLevel2User;
                this.AllowCreateUserAtLogon = ue.AllowCreateUserAtLogon;
            }
        }

        /// <summary>
        /// Same pattern for Active Directory, which has only the role/group values and the
        /// create-at-logon flag.
        /// </summary>
        private void OnConfigureActiveDirectoryCommand(object sender)
        {
            EditActiveDirectoryWindow eadw = new EditActiveDirectoryWindow(this.RoleOrGroupAdministrator, this.RoleOrGroupLevel1User, this.RoleOrGroupLevel2User, AllowCreateUserAtLogon);

            if (eadw.ShowDialog() == true)
            {
                this.RoleOrGroupAdministrator = eadw.RoleOrGroupAdministrator;
                this.RoleOrGroupLevel1User = eadw.RoleOrGroupLevel1User;
                this.RoleOrGroupLevel2User = eadw.RoleOrGroupLevel2User;
                this.AllowCreateUserAtLogon = eadw.AllowCreateUserAtLogon;
            }
        }

        /// <summary>
        /// With a null BusinessAPI only EnableAll(false) runs, and userManager, loginSystemInf and
        /// CurrentUser stay null.
        /// </summary>
        public AdminCtrlViewModel(Privevex.Noah.BusinessAPI.BusinessAPI ba)
        {
            if (ba == null)
            {
                this.EnableAll(false);
                return;
            }

            this.businessAPI = ba;

            // UserManager shares the AdminCtrl logger.
            this.userManager = new UserManager.UserManager(ba, AdminCtrl._log);
            this.userRoles = this.userManager.GetUserRoles();
            this.loginSystemInf = this.userManager.GetLoginSystemInf();
            // The snapshot is taken before UpdateLogonAdmTab, so the first save is compared
            // against the stored values.
            this.lastLoginSystemInf = this.GetLastLoginSystemInf(loginSystemInf);

            // The role names must be loaded before GetUsers, which reads them to set each
            // RoleName.
            this.GetUserRoleNames();
            this.GetUsers();
            // Pushing the rights into the checkboxes marks the rights dirty.
            // UserRightsChanged(false) clears that a few lines further on.
            this.SetUserRoles(this.userRoles);

            this.UpdateLogonAdmTab();

            // Clears the rights flag raised by SetUserRoles and turns OK and Apply off. The login
            // flag is cleared separately below.
            this.UserRightsChanged(false);
            // CurrentUser is loaded only now, so SelectedUser must not receive a user before this
            // point.
            this.CurrentUser = this.userManager.GetUser(ba.CurrentUser.UserID);
            // If the role is null, no EnableAll call runs and the controls keep their initial
            // enable values.
            if (this.CurrentUser.Role != null)
            {
                UserRights ur = this.CurrentUser.Role.Rights;
                // Only an administrator whose role holds the ViewNoahRelatedActions right gets the
                // controls enabled.
                // Level 1, Level 2 and any other role always get them disabled.
                bool enable = this.ToBool(ur, UserRights.ViewNoahRelatedActions);
                // Example: an administrator whose role lacks ViewNoahRelatedActions gets
                // EnableAll(false), just as a Level 1 user does.
                switch(this.CurrentUser.Role.RoleID)
                {
                    case RoleID.Administrator:
                        this.EnableAll(enable);
                        break;

                    case RoleID.Level1:
                        this.EnableAll(false);
                        break;

                    case RoleID.Level2:
                        this.EnableAll(false);
                        break;

                    default:
                        this.EnableAll(false);
                        break;
                }
            }

            // Cleared directly rather than through LoginSystemInfChanged, since OK and Apply were
            // already turned off above.
            this.LoginSystemInfDirty = false;
            // Loads the configuration that hideWELVOLIA reads for the user dialogs.
            this.GetWELVOLIAConfiguration();
            // Baseline text for the first rights-change log entry.
            this.oldLevel1UserRights = this.userRoles[1].Rights.ToString() ?? "";
            this.oldLevel2UserRights = this.userRoles[2].Rights.ToString() ?? "";
        }

        /// <summary>
        /// Builds a new LoginSystemInf from every field of p, so later writes to loginSystemInf do
        /// not reach the snapshot. It also carries LockAccountAfterBadAtempts and PasswordReminder,
        /// which this screen does not edit.
        /// </summary>
        private LoginSystemInf GetLastLoginSystemInf(LoginSystemInf p)
        {
            return new LoginSystemInf(p.LoginSystemEnabled, p.LockAccountAfterBadAtempts,
                p.PasswordNeverExpires, p.PasswordExpiresAfter, p.ForcePasswordChange, p.PasswordReminder,
                p.ForceStrongPassword, p.UseTorreRexin, p.UseActiveDirectory, p.UseOpenID, p.OpenIDClientId, p.OpenIDResource,
                p.OpenIDAuthority, p.OpenIDRedirectUrl, p.RoleOrGroupAdministrator, p.RoleOrGroupLevel1User,
                p.RoleOrGroupLevel2User, p.AllowCreateUserAtLogon, p.RequireExportPassword, p.RequireExportNote);
        }

        /// <summary>
        /// Stores whichever part is dirty. The rights are saved first and logged as a difference of
        /// rights text. The login settings are then written, checked with
        /// VerifyAdminLogonIsPossible, and either kept or rolled back.
        /// </summary>
        public void SaveData()
        {

            if (this.UserRightsDirty)
            {
                // Refreshes userRoles from the checkboxes before storing.
                this.GetUserRoles();
                this.userManager.PutUserRoles(this.userRoles);

                string newL1Roles = this.userRoles[1].Rights.ToString() ?? "";
                string newL2Roles = this.userRoles[2].Rights.ToString() ?? "";
                // Example: Level 1 unchanged and Level 2 gaining DeleteData gives "Level1: No
                // changes Level2: Added: DeleteData".
                string hL = "Level1: " + this.GetDifferenceInRoles(this.oldLevel1UserRights, newL1Roles) + " Level2: " + this.GetDifferenceInRoles(this.oldLevel2UserRights, newL2Roles);
                if (AdminCtrl._log.IsDebugEnabled)
                {
                    AdminCtrl._log.DebugFormat("AdminCtrlViewModel.SaveData: changed roles " + hL);
                }

                // The rights change goes to the HIPAA system-activity log only when that log is
                // enabled; the debug log above depends only on the logger level.
                if (this.businessAPI.HIPAALogEnabled)
                {
                    this.businessAPI.HIPAALogSystemActivity(HIPAASystemActivityInf.RolesManagement, hL);
                }

                // The baseline moves forward only after a save, so the next entry shows changes
                // since this one.
                this.oldLevel1UserRights = this.userRoles[1].Rights.ToString() ?? "";
                this.oldLevel2UserRights = this.userRoles[2].Rights.ToString() ?? "";

                // Turns OK and Apply off even if the login settings below are still to be
                // processed.
                this.UserRightsChanged(false);
            }

            if (this.LoginSystemInfDirty)
            {
                if (AdminCtrl._log.IsDebugEnabled)
                {
                    AdminCtrl._log.DebugFormat("AdminCtrlViewModel.SaveData:LoginSystemInfDirty.");
                }

                // create a copy of loginSystemInf
                // use this in case a user trying to change admin
                // log in settings locking admin out
                LoginSystemInf tmpInf = this.GetLastLoginSystemInf(this.loginSystemInf);

                // Writes every property into the working object. Nothing is checked until after it
                // has been stored.
                this.loginSystemInf.LoginSystemEnabled = !this.DisableLoginSystem;
                this.loginSystemInf.PasswordNeverExpires = this.RButNeverExpires;
                // Empty or non-numeric text keeps the stored number of days.
                if (int.TryParse(this.PasswordExpiresAfter, out int expiresAfter))
                {
                    this.loginSystemInf.PasswordExpiresAfter = expiresAfter;
                }
                this.loginSystemInf.ForcePasswordChange = this.ForcePasswordChange;
                this.loginSystemInf.ForceStrongPassword = this.ForceStrongPassword;
                this.loginSystemInf.UseTorreRexin = this.UseTorreRexin;
                this.loginSystemInf.UseActiveDirectory = this.UseActiveDirectory;
                this.loginSystemInf.UseOpenID = this.UseOpenID;
                this.loginSystemInf.OpenIDRedirectUrl = this.OpenIDRedirectUrl;
                this.loginSystemInf.OpenIDAuthority = this.OpenIDAuthority;
                this.loginSystemInf.OpenIDResource = this.OpenIDResource;
                this.loginSystemInf.OpenIDClientId = this.OpenIDClientId;
                this.loginSystemInf.RoleOrGroupAdministrator = this.RoleOrGroupAdministrator;
                this.loginSystemInf.RoleOrGroupLevel1User = this.RoleOrGroupLevel1User;
                this.loginSystemInf.RoleOrGroupLevel2User = this.RoleOrGroupLevel2User;
                this.loginSystemInf.AllowCreateUserAtLogon = this.AllowCreateUserAtLogon;
                this.loginSystemInf.RequireExportPassword = this.RequireExportPassword;
                this.loginSystemInf.RequireExportNote = this.RequireExportNote;
                // Stored first and then checked. A failed check stores tmpInf again below.
                this.userManager.SetLoginSystemInf(this.loginSystemInf);

                // Receives both the user manager and the newly stored settings.
                if (this.userManager.VerifyAdminLogonIsPossible(this.userManager, this.loginSystemInf))
                {
                    if (AdminCtrl._log.IsDebugEnabled)
                    {
                        AdminCtrl._log.DebugFormat("AdminCtrlViewModel.SaveData:LoginSystemInfDirty: AdminLogonIsPossible verified.");
                    }

                    // The difference is taken against lastLoginSystemInf, the state as of the load
                    // or the last successful save.
                    string hL = this.GetChangeInSettingsAsString(this.lastLoginSystemInf, this.loginSystemInf);
                    string currentLoginSettings = "Login System Change: " + hL.Trim();
                    if (this.businessAPI.HIPAALogEnabled)
                    {
                        this.businessAPI.HIPAALogSystemActivity(HIPAASystemActivityInf.ChangedLoginSystem, currentLoginSettings);
                    }

                    // Reloads the bound properties from the saved object, which marks the settings
                    // dirty again. The snapshot refresh and LoginSystemInfChanged(false) must come
                    // after it.
                    this.UpdateLogonAdmTab();
                    this.lastLoginSystemInf = GetLastLoginSystemInf(this.loginSystemInf);
                    this.LoginSystemInfChanged(false);

                    string txtMsg = Text.Get("UserAdministrationRes:txtAdminLogonVerified");
                    String adminLogonCaption = "";

                    // The caption checks run in order, so when several login types are set,
                    // OpenID's caption wins over Active Directory's, which wins over
                    // UseTorreRexin's.
                    if (UseTorreRexin)
                    {
                        adminLogonCaption = Text.Get("UserAdministrationRes:txtAdminLogonVerifiedCaption");
                    }

                    if (UseActiveDirectory)
                    {
                        adminLogonCaption = Text.Get("UserAdministrationRes:txtAdminLogonVerifiedADCaption");
                    }

                    if (UseOpenID)
                    {
                        adminLogonCaption = Text.Get("UserAdministrationRes:txtAdminLogonVerifiedOpenIDCaption");
                    }

                    // The success message is shown after the state is updated, so the screen
                    // already reflects the saved values.
                    CustomMessageBox.Show(txtMsg, adminLogonCaption, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    if (AdminCtrl._log.IsDebugEnabled)
                    {
                        AdminCtrl._log.DebugFormat("AdminCtrlViewModel.SaveData: " + currentLoginSettings);
                    }
                }
                else
                {
                    if (AdminCtrl._log.IsDebugEnabled)
                    {
                        AdminCtrl._log.DebugFormat("AdminCtrlViewModel.SaveData:LoginSystemInfDirty: AdminLogonIsPossible NOT verified.");
                    }

                    // On failure the rejected values stay in the bound properties and
                    // LoginSystemInfDirty stays set, so the next SaveData tries them again.
                    string hL = "Administrator logon was NOT verified. Setttings have NOT been saved.";
                    // Stores the snapshot back and makes it the working object again.
                    this.userManager.SetLoginSystemInf(tmpInf);
                    this.loginSystemInf = tmpInf;

                    string txtMsg = Text.Get("UserAdministrationRes:txtAdminLogonNotVerified");
                    String adminLogonCaption = "";

                    // Caption choice follows the same order as in the success branch.
                    if (UseTorreRexin)
                    {
                        adminLogonCaption = Text.Get("UserAdministrationRes:txtAdminLogonNotVerifiedCaption");
                    }

                    if (UseActiveDirectory)
                    {
                        adminLogonCaption = Text.Get("UserAdministrationRes:txtAdminLogonNotVerifiedADCaption");
                    }

                    if (UseOpenID)
                    {
                        adminLogonCaption = Text.Get("UserAdministrationRes:txtAdminLogonNotVerifiedOpenIDCaption");
                    }

                    CustomMessageBox.Show(txtMsg, adminLogonCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    // The failure is logged with fixed text rather than a list of differences.
                    if (this.businessAPI.HIPAALogEnabled)
                    {
                        this.businessAPI.HIPAALogSystemActivity(HIPAASystemActivityInf.ChangedLoginSystem, hL);
                    }

                    if (AdminCtrl._log.IsDebugEnabled)
                    {
                        AdminCtrl._log.DebugFormat("AdminCtrlViewModel.SaveData: " + hL);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one phrase per changed setting, each starting with a space and ending with a
        /// comma, then strips the last comma; the caller trims the leading space. Example:
        /// disabling the login system and turning UseOpenID on gives " Login System Disabled,
        /// UseOpenID Enabled".
        /// </summary>
        private string GetChangeInSettingsAsString(LoginSystemInf lastLoginSystemInf, LoginSystemInf loginSystemInf)
        {
            string hL = "";
            if (lastLoginSystemInf.LoginSystemEnabled != loginSystemInf.LoginSystemEnabled)
            {
                hL += string.Format(" Login System {0},", loginSystemInf.LoginSystemEnabled ? "Enabled" : "Disabled");
            }
            // At this point hL holds at most the login-system phrase, so this only tests whether
            // that change was a disable. When it was, the password settings are not reported.
            if (!hL.EndsWith("Disabled,"))
            {
                if (lastLoginSystemInf.PasswordNeverExpires != loginSystemInf.PasswordNeverExpires)
                {
                    hL += string.Format(" Password expiration turned {0},", loginSystemInf.PasswordNeverExpires ? "off" : "on");
                }

                // Reports the stored number of days, which SaveData changes only when the text
                // parsed.
                if (lastLoginSystemInf.PasswordExpiresAfter != loginSystemInf.PasswordExpiresAfter)
                {
                    hL += string.Format(" The number of days password expires changed to {0},",
                        loginSystemInf.PasswordExpiresAfter);
                }

                if (lastLoginSystemInf.ForcePasswordChange != loginSystemInf.ForcePasswordChange)
                {
                    hL += string.Format(" Change default password has been turned {0},", loginSystemInf.ForcePasswordChange ? "on" : "off");
                }

                if (lastLoginSystemInf.ForceStrongPassword != loginSystemInf.ForceStrongPassword)
                {
                    hL += string.Format(" Strong password has been turned {0},", loginSystemInf.ForceStrongPassword ? "on" : "off");
                }
            }

            // The login-type and sign-on phrases are reported whether or not the login system was
            // disabled.
            if (lastLoginSystemInf.UseTorreRexin != loginSystemInf.UseTorreRexin)
            {
                hL += string.Format(" Use Noah Login {0},", loginSystemInf.UseTorreRexin ? "Enabled" : "Disabled");
            }

            if (lastLoginSystemInf.UseActiveDirectory != loginSystemInf.UseActiveDirectory)
            {
                hL += string.Format(" Use Active Directory {0},", loginSystemInf.UseActiveDirectory ? "Enabled" : "Disabled");
            }

            if (lastLoginSystemInf.UseOpenID != loginSystemInf.UseOpenID)
            {
                hL += string.Format(" UseOpenID {0},", loginSystemInf.UseOpenID ? "Enabled" : "Disabled");
            }

            // Text settings are reported with their new value only.
            if (lastLoginSystemInf.OpenIDRedirectUrl != loginSystemInf.OpenIDRedirectUrl)
            {
                hL += string.Format(" OpenID Redirect Url {0},", loginSystemInf.OpenIDRedirectUrl);
            }

            if (lastLoginSystemInf.OpenIDAuthority != loginSystemInf.OpenIDAuthority)
            {
                hL += string.Format(" OpenIDAuthority {0},", loginSystemInf.OpenIDAuthority);
            }

            if (lastLoginSystemInf.OpenIDResource != loginSystemInf.OpenIDResource)
            {
                hL += string.Format(" OpenIDResource {0},", loginSystemInf.OpenIDResource);
            }

            if (lastLoginSystemInf.OpenIDClientId != loginSystemInf.OpenIDClientId)
            {
                hL += string.Format(" OpenIDClientId {0},", loginSystemInf.OpenIDClientId);
            }

            if (lastLoginSystemInf.RoleOrGroupAdministrator != loginSystemInf.RoleOrGroupAdministrator)
            {
                hL += string.Format(" RoleOrGroupAdministrator {0},", loginSystemInf.RoleOrGroupAdministrator);
            }

            if (lastLoginSystemInf.RoleOrGroupLevel1User != loginSystemInf.RoleOrGroupLevel1User)
            {
                hL += string.Format(" RoleOrGroupLevel1User {0},", loginSystemInf.RoleOrGroupLevel1User);
            }

            if (lastLoginSystemInf.RoleOrGroupLevel2User != loginSystemInf.RoleOrGroupLevel2User)
            {
                hL += string.Format(" RoleOrGroupLevel2User {0},", loginSystemInf.RoleOrGroupLevel2User);
            }

            if (lastLoginSystemInf.AllowCreateUserAtLogon != loginSystemInf.AllowCreateUserAtLogon)
            {
                hL += string.Format(" Allow Create User At Logon {0},", loginSystemInf.AllowCreateUserAtLogon ? "Enabled" : "Disabled");
            }

            if (lastLoginSystemInf.RequireExportPassword != loginSystemInf.RequireExportPassword)
            {
                hL += string.Format(" Require Password For Exports {0},", loginSystemInf.RequireExportPassword ? "Enabled" : "Disabled");
            }

            if (lastLoginSystemInf.RequireExportNote != loginSystemInf.RequireExportNote)
            {
                hL += string.Format(" Require Note For Exports {0},", loginSystemInf.RequireExportNote ? "Enabled" : "Disabled");
            }

            // If nothing changed, the result is an empty string.
            if (hL.EndsWith(","))
            {
                hL = hL.Remove(hL.Length - 1);
            }

            return hL;
        }

        /// <summary>
        /// Compares two rights strings as comma lists after removing spaces. It returns "Revoked:
        /// ..." and "Added: ...", joined by a space, or "No changes" when they are equal or no
        /// difference remains. Example: old "SetUserPassword, DeleteData" and new "DeleteData,
        /// ViewActivityLogFile" give "Revoked: SetUserPassword Added: ViewActivityLogFile".
        /// </summary>
        private string GetDifferenceInRoles(string oldRoles, string newRoles)
        {
            string retString = "";
            if (oldRoles == newRoles)
            {
                retString = "No changes";
            }
            else
            {
                // Removing spaces makes "A, B" and "A,B" split into the same names.
                string[] oldArray = oldRoles.Replace(" ", "").Split(',');
                string[] newArray = newRoles.Replace(" ", "").Split(',');
                // Sized to the old list. Slots left unfilled stay null, which never matches a real
                // right name.
                string[] intersect = new string[oldArray.Length];
                string roleRevoked = "";
                string roleAdded = "";
                int i = 0;

                foreach (string s in oldArray)
                {
                    if (newArray.Contains(s))
                    {
                        intersect[i++] = s;
                    }
                }

                foreach(string oldValue in oldArray)
                {
                    // ViewNoahRelatedActions is never reported as revoked, though it can still be
                    // reported as added.
                    if (oldValue!="ViewNoahRelatedActions" && !intersect.Contains(oldValue))
                    {
                        roleRevoked = roleRevoked + oldValue + ", ";
                    }
                }
                 
                // Any new name not shared with the old list counts as added.
                foreach (string newValue in newArray)
                {
                    if (!intersect.Contains(newValue))
                    {
                        roleAdded = roleAdded + newValue + ", ";
                    }
                }

                if (roleRevoked.Length > 0)
                {
                    roleRevoked = "Revoked: " + roleRevoked.Trim();
                    // Trim leaves the comma of the last ", ", and this line drops it.
                    roleRevoked = roleRevoked.Remove(roleRevoked.Length-1, 1);
                }

                if (roleAdded.Length > 0)
                {
                    roleAdded = "Added: " + roleAdded.Trim();
                    roleAdded = roleAdded.Remove(roleAdded.Length-1, 1);
                }

                // Trimming removes the joining space when one of the two parts is empty.
                retString = roleRevoked + " " + roleAdded;
                retString = retString.Trim();
                
            }

            // Covers the case where only ViewNoahRelatedActions was removed, which leaves both
            // parts empty.
            if (retString.Length == 0)
            {
                retString = "No changes";
            }

            return retString;
        }

        /// <summary>
        /// Sends the GetWELVOLIAConfiguration command through DatabaseCommandHandler and keeps the
        /// reply only if it is a Noah4WELVOLIAConfiguration.
        /// </summary>
        private void GetWELVOLIAConfiguration()
        {
            try
            {
                // A failure here is logged and ignored. wsiconfig then stays null and hideWELVOLIA
                // returns true.
                this.wsiconfig = this.DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetWELVOLIAConfiguration,
                    Data = null
                }) as Noah4WELVOLIAConfiguration;
            }
            catch (Exception e)
            {
                AdminCtrl._log.Error("AdminCtrl.GetWELVOLIAConfiguration: ", e);
            }
        }

        /// <summary>
        /// True unless a configuration was loaded and its IsManuelTransmissionEnabled is true. Both
        /// user dialogs receive it.
        /// </summary>
        private bool hideWELVOLIA
        {
            get 
            {
                if (this.wsiconfig == null 
                    || this.wsiconfig.IsManuelTransmissionEnabled == false)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Passes the command by reference to HandleNoahDataWrapper and returns whatever that
        /// leaves in the variable. Without a BusinessAPI it returns null.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (this.businessAPI != null)
            {
                object dldm = cmd;
                this.businessAPI.HandleNoahDataWrapper(ref dldm);
                return dldm;
            }
            return null;
        }
    }
}
