/*
 * Manages the server profiles kept by BusinessSystemSettings: the list is loaded in the
 * constructor, and the New, Edit and Delete commands change it and then reload it so bound views
 * refresh. New and Edit open an AddEditServerProfilesWindow whose DataContext is this same
 * instance, so the dialog edits the shared ProfileName, ServerName and Message properties while
 * _isEditCommand tells OnOkCommand whether to add or update. Edit stores the original names in
 * _oldProfileName and _oldServerName before opening the dialog, and OK compares against them to
 * decide whether to update and whether to check for duplicates. The browse command fills
 * ServerName from a server locator window.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;


namespace CommonControlsLibrary.ViewModel
{
    public class ServerProfilesControlViewModel : ViewModelBase
    {
        private BusinessSystemSettings _businessSystemSettings;
        private List<ServerProfile> _serverProfiles;
        private string _serverName;
        /// <summary>
        /// Holds the server name without its port, while Edit may show ServerName as "name:port";
        /// with a port set the two differ, so OK runs an update even when the user changed nothing.
        /// </summary>
        private string _oldServerName;
        private string _profileName;
        private string _oldProfileName;
        private bool _isOkButtonEnabled;
        /// <summary>
        /// Set by New (false) and Edit (true) before the shared dialog opens; read only by
        /// OnOkCommand.
        /// </summary>
        private bool _isEditCommand;
        private string _message;

        private ICommand _newCommand;
        private ICommand _editCommand;
        private ICommand _deleteCommand;
        private ICommand _okCommand;
        private ICommand _cancelButtonCommand;
        private ICommand _browseNoahServerCommand;

        #region PUBLIC PROPERTIES

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public List<ServerProfile> ServerProfiles
        {
            get { return _serverProfiles; }
            set
            {
                if (_serverProfiles != value)
                {
                    _serverProfiles = value;
                    OnPropertyChanged("ServerProfiles");
                }
            }
        }

        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if (_serverName != value)
                {
                    _serverName = value;
                    OnPropertyChanged("ServerName");
                }
            }
        }

        public string ProfileName
        {
            get { return _profileName; }

            set
            {
                if (_profileName != value)
                {
                    _profileName = value;

                    // An empty profile name disables OK, and any other name enables it, so the
                    // dialog cannot be confirmed without a name.
                    if (_profileName.Equals(null) || _profileName.Equals(string.Empty))
                    {
                        IsOkButtonEnabled = false;
                    }
                    else
                    {
                        IsOkButtonEnabled = true;
                    }

                    OnPropertyChanged("ProfileName");
                }
            }
        }

        public bool IsOkButtonEnabled
        {
            get { return _isOkButtonEnabled; }
            set
            {
                if (_isOkButtonEnabled != value)
                {
                    _isOkButtonEnabled = value;
                    OnPropertyChanged("IsOkButtonEnabled");
                }
            }
        }

        #endregion

        #region COMMANDS

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null) _newCommand = new DelegateCommand<object>(OnNewCommand);
                return _newCommand;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                if (_editCommand == null) _editCommand = new DelegateCommand<object>(OnEditCommand);
                return _editCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null) _deleteCommand = new DelegateCommand<object>(OnDeleteCommand);
                return _deleteCommand;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null) _okCommand = new DelegateCommand<object>(OnOkCommand);
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelButtonCommand == null) _cancelButtonCommand = new DelegateCommand<object>(OnCancelCommand);
                return _cancelButtonCommand;
            }
        }

        public ICommand BrowseNoahServerCommand
        {
            get
            {
                if (_browseNoahServerCommand == null) _browseNoahServerCommand = new DelegateCommand<object>(OnBrowseNoahServerCommand);
                return _browseNoahServerCommand;
            }
        }

        #endregion


        public ServerProfilesControlViewModel()
        {
            _businessSystemSettings = new BusinessSystemSettings();
            _serverProfiles = _businessSystemSettings.GetServerProfiles();
        }

        #region COMMAND HANDLER

        private void OnNewCommand(object obj)
        {
            try
            {
                _isEditCommand = false;

                // ProfileName becomes empty, which disables OK when it previously held a name;
                // Message is not cleared here, unlike in Edit.
                ProfileName = ServerName = string.Empty;

                AddEditServerProfilesWindow win = new AddEditServerProfilesWindow
                {
                    DataContext = this
                };
                // ShowDialog blocks until the dialog sets DialogResult; the list is then reloaded
                // whether or not a profile was saved.
                win.ShowDialog();

                ServerProfiles = _businessSystemSettings.GetServerProfiles();
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(this.GetType());
                log.ErrorFormat("CommonControlsLibrary.ViewModel.ServerProfilesControlViewModel.OnNewCommand() " + e);
                // Rethrown after logging, so the error also reaches whoever invoked the command.
                throw;
            }
        }

        private void OnEditCommand(object obj)
        {
            try
            {
                ServerProfile selectedProfile = obj as ServerProfile;
                // Nothing happens unless the command parameter is a ServerProfile, for example
                // when no row is selected.
                if (selectedProfile == null) return;

                _oldProfileName = ProfileName = selectedProfile.ProfileName;
                _oldServerName = ServerName = selectedProfile.ServerName;

                if (!string.IsNullOrWhiteSpace(selectedProfile.PortNo))
                {
                    // For example, server "srv" with port "8080" is shown as "srv:8080" while
                    // _oldServerName keeps "srv".
                    ServerName = selectedProfile.ServerName + ":" + selectedProfile.PortNo;
                }

                // Clears any duplicate-name text left from an earlier dialog.
                Message = string.Empty;

                _isEditCommand = true;

                AddEditServerProfilesWindow win = new AddEditServerProfilesWindow
                {
                    DataContext = this
                };
                win.ShowDialog();

                ServerProfiles = _businessSystemSettings.GetServerProfiles();
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(this.GetType());
                log.ErrorFormat("CommonControlsLibrary.ViewModel.ServerProfilesControlViewModel.OnEditCommand() " + e);
                throw;
            }
        }

        private void OnDeleteCommand(object obj)
        {
            try
            {
                ServerProfile selectedProfile = obj as ServerProfile;
                if (selectedProfile == null) return;

                string message = DefaultConfigurationData.GetResourceByName("MiscRes:tbConfirmDeleteServerProfile");
                string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName("MiscRes:txtDeleteData");

                // Only a Yes answer deletes; the profile is removed by name and the list reloaded.
                if (CustomMessageBox.Show(message, caption,
                      MessageBoxButton.YesNo,
                      MessageBoxImage.Question
                      ) == MessageBoxResult.Yes)
                {
                    _businessSystemSettings.DeleteServerProfile(selectedProfile.ProfileName);
                    ServerProfiles = _businessSystemSettings.GetServerProfiles();
                }
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(this.GetType());
                log.ErrorFormat("CommonControlsLibrary.ViewModel.ServerProfilesControlViewModel.OnDeleteCommand() " + e);
                throw;
            }
        }

        private void OnBrowseNoahServerCommand(object sender)
        {
            try
            {
                ServerLocatorWindow win = new ServerLocatorWindow();
                win.ShowDialog();
                // Takes whatever the locator window left in ServerProperty.ServerName, even if the
                // user closed it without choosing a server.
                ServerName = ServerProperty.ServerName;
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(this.GetType());
                log.ErrorFormat("CommonControlsLibrary.ViewModel.ServerProfilesControlViewModel.OnBrowseNoahServerCommand() " + e);
            }
        }

        private void OnOkCommand(object obj)
        {
            try
            {
                Window win = obj as Window;

                // Editing with an unchanged name writes only if the server changed; renaming first
                // checks that no profile already has the new name.
                if (_isEditCommand)
                {
                    if (_oldProfileName == this.ProfileName)
                    {
                        if (_oldServerName != this.ServerName)
                        {
                            _businessSystemSettings.UpdateServerProfile(_oldProfileName, ProfileName, ServerName);
                        }
                    }
                    else
                    {
                        if (_businessSystemSettings.IsProfileAlreadyExists(ProfileName))
                        {
                            Message = DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbProfileNameAlreadyExists");
                            // Returning here leaves the dialog open with the message shown and the
                            // entered values kept.
                            return;
                        }
                        else
                        {
                            _businessSystemSettings.UpdateServerProfile(_oldProfileName, ProfileName, ServerName);
                        }
                    }
                }
                else
                {
                    // A new profile is rejected when its name already exists; otherwise it is
                    // added with fixed flag values.
                    if (_businessSystemSettings.IsProfileAlreadyExists(ProfileName))
                    {
                        Message = DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbProfileNameAlreadyExists");
                        return;
                    }
                    else
                    {
                        _businessSystemSettings.AddServerProfile(ProfileName, ServerName, false, false, true, false, false);
                    }
                }

                // Clearing makes the next New or Edit start blank and disables OK through the
                // ProfileName setter.
                ClearControlsData();

                // Closes the dialog; false is used for a successful save as well as for Cancel.
                win.DialogResult = false;
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(this.GetType());
                // Errors are logged and swallowed, leaving the dialog open, unlike the New, Edit
                // and Delete handlers, which rethrow.
                log.ErrorFormat("CommonControlsLibrary.ViewModel.ServerProfilesControlViewModel.OnOkCommand() " + e);
            }
        }

        private void OnCancelCommand(object obj)
        {
            Window win = obj as Window;
            win.DialogResult = false;
        }

        #endregion

        /// <summary>
        /// Empties the fields shared with the add/edit dialog; only a successful OK calls it, so
        /// Cancel keeps them.
        /// </summary>
        private void ClearControlsData()
        {
            Message = string.Empty;
            ProfileName = string.Empty;
            ServerName = string.Empty;
        }
    }
}
