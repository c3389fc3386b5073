/*
 * A WPF view model for a dialog that sets which patient-list fields are active and visible. The
 * constructor takes the field collection from a configuration helper and exposes it as a
 * dependency property for binding. Saving needs at least one active and one visible field;
 * otherwise it sets a resource message and stops. If both exist, it has the helper store the data,
 * raises PatientListUpdated and closes the window passed as the command parameter. Cancel closes
 * that window without saving.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary.Controls;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PatientManagerControlsLibrary.ViewModel
{
    public class PatientListFieldsSetupControlViewModel:DependencyObject
    {
        /// <summary>
        /// Set in the constructor and used by OnSaveCommand to store the edited fields.
        /// </summary>
        private PatientListFieldsSetupConfiguration _configHelper;

        public static readonly DependencyProperty PatientFieldsProperty = DependencyProperty.Register("PatientFields", typeof(ObservableCollection<PatientField>), typeof(PatientListFieldsSetupControlViewModel), new FrameworkPropertyMetadata(null));
        public ObservableCollection<PatientField> PatientFields
        {
            get { return (ObservableCollection<PatientField>)GetValue(PatientFieldsProperty); }
            set { SetValue(PatientFieldsProperty, value); }
        }

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(PatientListFieldsSetupControlViewModel), new UIPropertyMetadata(""));
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public PatientManagerStyleProperties StyleProperties { get; set; }

        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // Created on first access and reused afterwards, so every binding gets the same
                // command instance.
                if (_saveCommand == null)
                    _saveCommand = new DelegateCommand<object>(OnSaveCommand);
                return _saveCommand;
            }
        }

        private ICommand _cancelButtonCommand;
        public ICommand CancelButtonCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                    _cancelButtonCommand = new DelegateCommand<object>(OnCancelButtonCommand);

                return _cancelButtonCommand;
            }
        }


        /// <summary>
        /// Exceptions are logged and swallowed, so a failure while reading the helper leaves an
        /// object whose PatientFields or StyleProperties may be unset.
        /// </summary>
        public PatientListFieldsSetupControlViewModel(PatientListFieldsSetupConfiguration configHelper,PatientManagerStyleProperties styleProperties)
        {
            try
            {
                _configHelper = configHelper;
                this.PatientFields = _configHelper.PatientFields;
                this.StyleProperties = styleProperties;
                
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
                log.Error(" PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel.ctor() " + ex);
            }
        }

        /// <summary>
        /// The command parameter is cast to Window; setting DialogResult closes a window shown with
        /// ShowDialog.
        /// </summary>
        private void OnCancelButtonCommand(object obj)
        {
            (obj as Window).DialogResult = false;
        }

        private void OnSaveCommand(object sender)
        {
            try
            {
                // The active check runs first, so if no field is either active or visible, only
                // the active-field message appears.
                if (PatientFields.Where(p => p.IsActive).ToList().Count <= 0)
                {
                    Message = DefaultConfigurationData.GetResourceByName("MiscRes:lblSelectActiveField");
                    return;
                }
                if (PatientFields.Where(p => p.IsVisble).ToList().Count <= 0)
                {
                    Message = DefaultConfigurationData.GetResourceByName("MiscRes:lblSelectVisibleField");
                    return;
                }

                // Storing runs before the event and the close; if it throws, the exception is
                // logged and rethrown, and the dialog stays open.
                _configHelper.AddEditConfigData();
                InvokePatientListUpdated();
                (sender as Window).DialogResult = false;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
                log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnSaveCommand() " + ex);
                throw;
            }
        }

        public event UpdatePatientList PatientListUpdated;
        private void InvokePatientListUpdated()
        {
            // Skips raising when no handler is subscribed.
            if (PatientListUpdated != null)
                PatientListUpdated();
        }
    }
}
