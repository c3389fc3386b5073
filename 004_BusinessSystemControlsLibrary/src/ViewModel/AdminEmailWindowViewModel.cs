/*
 * Backs the dialog that edits the administrator e-mail address kept in the "AdminEmailScope"
 * configuration scope through BusinessAPI. The constructor reads the stored address and keeps a
 * copy of it. The AdminEmail setter compares every edit with that copy to enable OK only when
 * something changed. OK validates the format, writes back only a changed address, and closes the
 * window. Cancel closes without writing. Both configuration calls wrap a Noah4SystemCommand in an
 * object and pass it by reference, and HandleNoahDataWrapper replaces that object with the result.
 */
using Privevex.Noah.BusinessAPI;
using CommonControlsLibrary.Implementation;
using System;
using System.Windows.Input;
using log4net;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class AdminEmailWindowViewModel : BusinessSystemExternalControlsLibrary.ViewModelBase
    {
        BusinessAPI _businessAPI;
        string _adminEmail;
        string _message;
        bool _isOkButtonEnabled;
        /// <summary>
        /// Holds the address as loaded at construction. It is compared with AdminEmail both to
        /// enable OK and to decide whether OK needs to write anything.
        /// </summary>
        string _bufferedEmail;

        /// <summary>
        /// The scope and property names here are also used as the PropertyChanged name for
        /// AdminEmail, because ADMIN_EMAIL_SCOPE_PROPERTY equals the property's own name.
        /// </summary>
        private const string ADMIN_EMAIL_SCOPE = "AdminEmailScope";
        private const string ADMIN_EMAIL_SCOPE_PROPERTY = "AdminEmail";

        private ICommand _okCommand;
        private ICommand _cancelButtonCommand;

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<Object>(OnOkCommand);
                }
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                {
                    _cancelButtonCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<Object>(OnCancelCommand);
                }
                return _cancelButtonCommand;
            }
        }

        public string AdminEmail
        {
            get
            {
                return _adminEmail;
            }
            set
            {
                if (_adminEmail != value)
                {
                    _adminEmail = value;

                    // The value's own Equals is called here, so assigning null after a non-null
                    // address throws NullReferenceException. The check is case-sensitive, so
                    // changing only the letter case also enables OK.
                    if (!AdminEmail.Equals(_bufferedEmail))
                    {
                        IsOkButtonEnabled = true;
                    }
                    else
                    {
                        IsOkButtonEnabled = false;
                    }

                    OnPropertyChanged(ADMIN_EMAIL_SCOPE_PROPERTY);
                }
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public bool IsOkButtonEnabled
        {
            get
            {
                return _isOkButtonEnabled;
            }
            set
            {
                if (_isOkButtonEnabled != value)
                {
                    _isOkButtonEnabled = value;
                    OnPropertyChanged("IsOkButtonEnabled");
                }
            }
        }

        /// <summary>
        /// The steps must stay in this order. Setting AdminEmail while _bufferedEmail is still null
        /// enables OK, so the copy is taken afterwards and OK is then explicitly disabled. An
        /// exception is logged and rethrown, so the dialog is not created.
        /// </summary>
        public AdminEmailWindowViewModel(BusinessAPI businessServer)
        {
            try
            {
                _businessAPI = businessServer;
                AdminEmail = GetConfigData(ADMIN_EMAIL_SCOPE, ADMIN_EMAIL_SCOPE_PROPERTY);
                _bufferedEmail = AdminEmail;
                IsOkButtonEnabled = false;
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("BusinessSystemControlsLibrary.ViewModel.AdminEmailWindowViewModel.ctor()" + ex);
                throw;
            }
        }

        private void OnOkCommand(object obj)
        {
            try
            {
                System.Windows.Window window = obj as System.Windows.Window;

                // On an invalid address, the localized error is shown through Message and the
                // method returns without closing the window.
                if (!Helper.IsValidEmail(AdminEmail))
                {
                    Message = BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName(
                        "MiscRes:tbInvalidEmailFormat");
                    return;
                }
                // An unchanged address is not written back, which avoids a round trip.
                if (!(_bufferedEmail == AdminEmail))
                {
                    PutConfigData(ADMIN_EMAIL_SCOPE, ADMIN_EMAIL_SCOPE_PROPERTY, AdminEmail);
                }
                // The window closes with DialogResult false whether or not anything was saved,
                // which matches Cancel, so the caller cannot use the result to tell OK and Cancel
                // apart. The parameter must be a Window; otherwise this line throws and the catch
                // below logs and rethrows.
                window.DialogResult = false;
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.ViewModel.AdminEmailWindowViewModel.OnOkCommand() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Requests every entry in the given scope (the property is not sent) and returns the Value
        /// of the first entry whose Property matches exactly. It returns null when nothing matches
        /// or when a NoahDatabaseException was logged and swallowed. All other exceptions are
        /// logged and rethrown.
        /// </summary>
        public string GetConfigData(string scope, string property)
        {
            try
            {
                object data = new object();
                NoahSystemCS_SharedLib.Noah4SystemCommand systemCommand = new NoahSystemCS_SharedLib.Noah4SystemCommand() { Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.GetConfigurationData };
                NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue getConfigData = new NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue();
                getConfigData.Scope = scope;
                systemCommand.Data = getConfigData;
                data = systemCommand;
                // After this call, data is expected to hold an array of entries. Any other type
                // makes the cast below throw InvalidCastException, which the general catch
                // rethrows.
                _businessAPI.HandleNoahDataWrapper(ref data);
                foreach (NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue value in (NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue[])data)
                {
                    if (value.Property == property)
                        return value.Value;
                }
            }
            catch (NoahDataInterfaces.NoahDatabaseException ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.ViewModel.AdminEmailWindowViewModel.GetConfigData() " + ex);
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.ViewModel.AdminEmailWindowViewModel.GetConfigData() " + ex);
                throw;
            }
            return null;
        }


        /// <summary>
        /// Sends scope, property and value as a single entry and returns whatever object
        /// HandleNoahDataWrapper left in data. Every exception is logged and rethrown.
        /// </summary>
        public object PutConfigData(string scope, string property, string value)
        {
            try
            {
                object data = new object();
                NoahSystemCS_SharedLib.Noah4SystemCommand systemCommand = new NoahSystemCS_SharedLib.Noah4SystemCommand() { Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue };
                NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue putConfigData = new NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue();
                putConfigData.Scope = scope;
                putConfigData.Property = property;
                putConfigData.Value = value;
                systemCommand.Data = putConfigData;
                data = systemCommand;
                _businessAPI.HandleNoahDataWrapper(ref data);
                return data;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.ViewModel.AdminEmailWindowViewModel.PutConfigData() " + ex);
                throw;
            }
        }

        private void OnCancelCommand(object obj)
        {
            (obj as System.Windows.Window).DialogResult = false;
        }
    }
}
