/*
 * Loads the patients still to be resolved from the helper into a bindable list, and offers
 * commands to resolve the selected patient, resolve all of them, or cancel. Each resolve builds a
 * PatientResolutionWindow with its own view model, shows it modally, and then rebuilds the list
 * from the helper, so the view shows whatever the dialog changed. The command parameter is treated
 * as the hosting Window. Cancel sets its DialogResult to false, and so does a resolve that leaves
 * no patients, which closes the window. Two bound flags drive the buttons: a selection change
 * enables single resolve, and a reload that still has patients disables it again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Privevex.Noah.BusinessAPI;
using CommonControlsLibrary.Model;
using BusinessSystemExternalControlsLibrary;
using PatientManagerServer;
using PatientManagerControlsLibrary.Implementation;
using NoahSystemCS_SharedLib;
using System.Windows;

namespace PatientManagerControlsLibrary.ViewModel
{
    /// <summary>
    /// View model for the list of patients waiting to be resolved from the WELVOLIA side. Each resolve
    /// opens a modal dialog, then the list is reloaded from the source rather than edited in place.
    /// </summary>
    public class PatientsToImportControlViewModel : ViewModelBase
    {
        private List<BindablePatientData> _patients;
        private BindablePatientData _selectedPatient;
        private BusinessAPI _businessApi;
        private PatientManager _patientManager;
        /// <summary>
        /// Copied once from the patient manager in the constructor and handed to every resolution
        /// dialog, so later changes on the manager are not seen here.
        /// </summary>
        private bool _isAutomaticNumbering;
        private bool _isResolveButtonEnabled;
        private GPDPForWELVOLIA _welvoliaHelper;
        private bool _isResolveAllButtonEnabled;

        public bool IsResolveButtonEnabled
        {
            get
            {
                return _isResolveButtonEnabled;
            }

            set
            {
                // Only a real change raises PropertyChanged, so assigning the same value again
                // does not refresh the bound button.
                if (_isResolveButtonEnabled != value)
                {
                    _isResolveButtonEnabled = value;

                    OnPropertyChanged("IsResolveButtonEnabled");
                }
            }
        }

        public bool IsResolveAllButtonEnabled
        {
            get
            {
                return _isResolveAllButtonEnabled;
            }

            set
            {
                if (_isResolveAllButtonEnabled != value)
                {
                    _isResolveAllButtonEnabled = value;

                    OnPropertyChanged("IsResolveAllButtonEnabled");
                }
            }
        }
               

        public List<BindablePatientData> Patients
        {
            get
            {
                return _patients;
            }
            set
            {
                // Reloads always assign a freshly built list, so this reference check always
                // passes after a reload and the view rebinds.
                if (_patients != value)
                {
                    _patients = value;

                    OnPropertyChanged("Patients");
                }
            }
        }

        public BindablePatientData SelectedPatient
        {
            get
            {
                return _selectedPatient;
            }
            set
            {
                if (_selectedPatient != value)
                {
                    // Any change of selection turns single resolve on; Resolve turns it off again
                    // after its reload, so the user must pick a row again.
                    IsResolveButtonEnabled = true;
                    _selectedPatient = value;                  

                    OnPropertyChanged("SelectedPatient");
                }
            }
        }

        private ICommand _resolveCommand;
        public ICommand ResolveCommand
        {
            get
            {
                // Created lazily on first read and cached, so every binding gets the same command
                // instance.
                if (_resolveCommand == null)
                    _resolveCommand = new DelegateCommand<object>(OnResolveCommand, false);

                return _resolveCommand;
            }
        }

        private ICommand _resolveAllCommand;
        public ICommand ResolveAllCommand
        {
            get
            {
                if (_resolveAllCommand == null)
                    _resolveAllCommand = new DelegateCommand<object>(OnResolveAllCommand, false);

                return _resolveAllCommand;
            }
        }

        private ICommand _cancelButtonCommand;
        public ICommand CancelButtonCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                    _cancelButtonCommand = new DelegateCommand<object>(OnCancelButtonCommand, false);

                return _cancelButtonCommand;
            }
        }


        public PatientsToImportControlViewModel(BusinessAPI businessApi, PatientManager patientManager, GPDPForWELVOLIA welvoliaHelper)
        {
            _businessApi = businessApi;
            _patientManager = patientManager;
            _isAutomaticNumbering = _patientManager.isAutomaticNumbering;
            _welvoliaHelper = welvoliaHelper;
            // Starts enabled even before the first load; only Resolve turns it off, when a reload
            // comes back empty.
            IsResolveAllButtonEnabled = true;
            // Loading runs inside the constructor, so the helper must be able to answer before
            // this view model is built.
            GetPatientsFromWelvoliaDb();
        }

        void GetPatientsFromWelvoliaDb()
        {
            List<BindablePatientData> patients = new List<BindablePatientData>();
            BindablePatientData patientFromWelvolia;

            // Each item is wrapped in a new BindablePatientData, and the finished list is assigned
            // once so the view gets a single change notice.
            var welvoliaPatients = _welvoliaHelper.GetPatientToResolve();
            foreach (Noah4WELVOLIAPatientActions welvoliaPatient in welvoliaPatients)
            {  
                patientFromWelvolia = new BindablePatientData(welvoliaPatient);
                patients.Add(patientFromWelvolia);
            }

            Patients = patients;
        }

        void Resolve(List<BindablePatientData> patientsToResolve, object sender)
        {
            // A new window and view model are made per call; the dialog shares this view model's
            // business API and numbering flag.
            PatientResolutionWindow patientResolutionWindow = new PatientResolutionWindow();
            PatientResolutionControlViewModel patientResolutionControlVM = new PatientResolutionControlViewModel(patientResolutionWindow, patientsToResolve, _isAutomaticNumbering, _businessApi);
            patientResolutionWindow.DataContext = patientResolutionControlVM;

            // ShowDialog blocks until the dialog closes, so the reload below sees the outcome of
            // the resolution.
            patientResolutionWindow.ShowDialog();

            GetPatientsFromWelvoliaDb();


            // Example: three patients, one resolved, reload returns two, so the window stays open
            // with single resolve disabled; resolving the last one gives zero, so resolve-all is
            // disabled and the window closes.
            if (Patients.Count == 0)
            {
                IsResolveAllButtonEnabled = false;
                CloseWindow(sender);
                return;
            }                                     

            IsResolveButtonEnabled = false;
        }

        void CloseWindow(object sender)
        {            
            (sender as Window).DialogResult = false;
        }

        private void OnResolveCommand(object sender)
        {
            try
            {
                List<BindablePatientData> patientsToResolve = new List<BindablePatientData>();

                if (this.SelectedPatient != null)
                {
                    patientsToResolve.Add(this.SelectedPatient);

                    // With no selection the command does nothing: no dialog and no reload.
                    Resolve(patientsToResolve, sender);
                }
            }
            catch (Exception ex)
            {
                // Logs and then rethrows with a bare throw, which keeps the original stack trace
                // for the caller.
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnResolveCommand() " + ex);
                throw;
            }
        }

        private void OnResolveAllCommand(object sender)
        {
            try
            {
                // Passes the bound list itself; the reload afterwards replaces Patients with a new
                // list, so the dialog's list is no longer the one shown.
                Resolve(Patients, sender);             
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnResolveAllCommand() " + ex);
                throw;
            }
        }


        /// <summary>
        /// Closes the hosting window by setting DialogResult to false; the command parameter must
        /// be that window.
        /// </summary>
        private void OnCancelButtonCommand(object sender)
        {
            try
            {                
                (sender as Window).DialogResult = false;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnCancelButtonCommand() " + ex);
                throw;
            }
        }

    }
}
