/*
 * Drives a WPF export dialog. It holds the option flags the export-options view binds to. Once
 * ExportPatients is called, it writes the given patients on a worker thread to CSV, NHA,
 * NHAX/ENHAX or XML, chosen by file extension, and reports progress. The constructor seeds the
 * flags from which format families are enabled and from whether a selection exists, and several
 * flag setters also rewrite PurposeOptionIndex. Each exporter follows one pattern: read the
 * progress message on the UI thread, export patients one by one while collecting failed names,
 * finalize the file, write audit entries when HIPAA logging is on, and, for every format except
 * NHA, raise an external event through DatabaseCommandHandler. Progress header, value and
 * description updates go through the application dispatcher, and on errors the given window is
 * closed through OnOkExportOptionButtonCommand.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary;
using Privevex.Noah.BusinessAPI;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using PatientManagerServer.ImportExport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using UserManager;
using CommonHelper = Privevex.Noah.InternalComponents.Generic.PropertyHelper;
using Patient = BusinessSystemExternalControlsLibrary.Patient;

namespace PatientManagerControlsLibrary.ViewModel
{
    /// <summary>
    /// Holds both the export option flags and the progress bar values, and every setter raises
    /// change notification through ViewModelBase.OnPropertyChanged.
    /// </summary>
    public class ProgressBarControlViewModel : ViewModelBase
    {
        #region Variable and Properties

        /// <summary>
        /// Starts false and is set true by the worker only at the end of an export run that did not
        /// throw.
        /// </summary>
        private bool _isOkButtonEnabled;
        /// <summary>
        /// The constructor sets exactly one of this flag and _isExportListPatients to true,
        /// depending on whether a non-empty selection was passed.
        /// </summary>
        private bool _isExportSelectedPatients;
        private bool _isExportListPatients;
        private bool _isExportUseOnAnotherInstallation;
        private bool _exportFastViews;
        private bool _encryptWithPassword;
        private bool _isExportDataForOtherUse;
        private bool _isExportInXmlFormat;
        /// <summary>
        /// True only when the constructor received a non-empty selection, and it also gates the
        /// 5000 selected-patient check in OnOkExportOptionButtonCommand.
        /// </summary>
        private bool _isExportSelectedPatientsEnabled;
        private bool _isExportInOtherFormatsEnabled;
        private bool _isExportInNativeFormatsEnabled;
        private double _minValue;
        private double _maxValue;
        private double _progressBarValue;
        /// <summary>
        /// Assigned once in the constructor and shared by every exporter, the HIPAA log calls, the
        /// fast-views check and DatabaseCommandHandler.
        /// </summary>
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        private PatientManager _patientManager;
        private UserManager.UserManager _userManager;
        private string _progressBarHeader;
        private string _progressBarDesc;
        private string _exportNote;
        private string _exportSelectedPatientsText;
        private string _exportExportListPatientsText;
        /// <summary>
        /// Selection passed to the constructor, used only for its count in the label and in the
        /// size check; the export itself uses the collection given to ExportPatients.
        /// </summary>
        private ObservableCollection<object> _selectedPatients;
        /// <summary>
        /// Size of the full or searched list, shown in ExportListPatientsText and compared against
        /// 5000 before closing the options window.
        /// </summary>
        private int _allOrSearchedPatientsCount;

        /// <summary>
        /// Progress bounds: the constructor sets 0 to 100, and each exporter then replaces MaxValue
        /// with its patient count so ProgressBarValue counts patients directly; as with every
        /// setter here, notification fires only when the value actually changes.
        /// </summary>
        public double MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.MinValue));
                }
            }
        }
        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.MaxValue));
                }
            }
        }

        /// <summary>
        /// Receives the formatted per-patient progress message from UpdateProgressBar.
        /// </summary>
        public string ProgressBarHeader
        {
            get { return _progressBarHeader; }
            set
            {
                if (_progressBarHeader != value)
                {
                    _progressBarHeader = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ProgressBarHeader));
                }
            }
        }
        
        /// <summary>
        /// Appended to every HIPAA audit message; ExportPatients sets it to empty or to a
        /// recipient-and-reason suffix before choosing an exporter.
        /// </summary>
        public string ExportNote
        {
            get { return _exportNote; }
            set
            {
                if (_exportNote != value)
                {
                    _exportNote = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ExportNote));
                }
            }
        }

        /// <summary>
        /// Set through UpdateProgressBar to the count of patients processed so far, so after 250 of
        /// 1000 it reads 250 against a MaxValue of 1000.
        /// </summary>
        public double ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                if (_progressBarValue != value)
                {
                    _progressBarValue = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ProgressBarValue));
                }
            }
        }

        /// <summary>
        /// Set on the UI thread to the success resource text once an export run returns without
        /// throwing.
        /// </summary>
        public string ProgressBarDesc
        {
            get { return _progressBarDesc; }
            set
            {
                if (_progressBarDesc != value)
                {
                    _progressBarDesc = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ProgressBarDesc));
                }
            }
        }

        /// <summary>
        /// Gets or sets the is OK buton enabled.
        /// </summary>
        /// <value>The is OK buton enabled.</value>
        public bool IsOkButtonEnabled
        {
            get { return _isOkButtonEnabled; }
            set
            {
                if (_isOkButtonEnabled != value)
                {
                    _isOkButtonEnabled = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsOkButtonEnabled));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is export selected patients.
        /// </summary>
        /// <value><c>true</c> if this instance is export selected patients; otherwise, <c>false</c>.</value>
        public bool IsExportSelectedPatients
        {
            get { return _isExportSelectedPatients; }
            set
            {
                if (_isExportSelectedPatients != value)
                {
                    _isExportSelectedPatients = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportSelectedPatients));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is export list patients.
        /// </summary>
        /// <value><c>true</c> if this instance is export list patients; otherwise, <c>false</c>.</value>
        public bool IsExportListPatients
        {
            get { return _isExportListPatients; }
            set
            {
                if (_isExportListPatients != value)
                {
                    _isExportListPatients = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportListPatients));
                }
            }
        }

        /// <summary>
        /// Gets or sets the export selected patients text.
        /// </summary>
        /// <value>The export selected patients text.</value>
        public string ExportSelectedPatientsText
        {
            get { return _exportSelectedPatientsText; }
            set
            {
                if (_exportSelectedPatientsText != value)
                {
                    _exportSelectedPatientsText = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ExportSelectedPatientsText));
                }
            }
        }

        /// <summary>
        /// Gets or sets the export list patients text.
        /// </summary>
        /// <value>The export list patients text.</value>
        public string ExportListPatientsText
        {
            get { return _exportExportListPatientsText; }
            set
            {
                if (_exportExportListPatientsText != value)
                {
                    _exportExportListPatientsText = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ExportListPatientsText));
                }
            }
        }

        /// <summary>
        /// Gets or sets the is export use on another installation.
        /// </summary>
        /// <value>The is export use on another installation.</value>
        public bool IsExportUseOnAnotherInstallation
        {
            get { return _isExportUseOnAnotherInstallation; }
            set
            {
                if (_isExportUseOnAnotherInstallation != value)
                {
                    _isExportUseOnAnotherInstallation = value;
                    // Any change of this flag, to true or to false, sets PurposeOptionIndex to 1.
                    PurposeOptionIndex = 1;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportUseOnAnotherInstallation));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [export fast views].
        /// </summary>
        /// <value><c>true</c> if [export fast views]; otherwise, <c>false</c>.</value>
        public bool ExportFastViews
        {
            get { return _exportFastViews; }
            set
            {
                if (_exportFastViews != value)
                {
                    _exportFastViews = value;
                    // The index follows the current encryption flag: 1 while encrypting, 2
                    // otherwise, so toggling fast views on an unencrypted export yields 2.
                    PurposeOptionIndex = this.EncryptWithPassword ? 1 : 2;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ExportFastViews));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether [export fast views allowed].
        /// </summary>
        /// <value><c>true</c> if [export fast views allowed]; otherwise, <c>false</c>.</value>
        public bool ExportFastViewsAllowed
        {
            // Computed from two sources and has no setter, so the native-formats setter raises its
            // notification when it can change.
            get { return IsExportInNativeFormatsEnabled && _businessApi.FastViewsEnabled; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [encrypt with password].
        /// </summary>
        /// <value><c>true</c> if [encrypt with password]; otherwise, <c>false</c>.</value>
        public bool EncryptWithPassword
        {
            get { return _encryptWithPassword; }
            set
            {
                // A change is accepted only while native formats are enabled; otherwise the
                // assignment is ignored and the flag keeps its value.
                if (_encryptWithPassword != value && EncryptWithPasswordAllowed)
                {
                    _encryptWithPassword = value;
                    // Read after the assignment, so the index reflects the new value: true gives
                    // 1, false gives 2.
                    PurposeOptionIndex = this.EncryptWithPassword ? 1 : 2;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.EncryptWithPassword));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether [encrypt with password allowed].
        /// </summary>
        /// <value><c>true</c> if [encrypt with password allowed]; otherwise, <c>false</c>.</value>
        public bool EncryptWithPasswordAllowed
        {
            get { return IsExportInNativeFormatsEnabled; }
        }
        /// <summary>
        /// Gets or sets the is export data for other use.
        /// </summary>
        /// <value>The is export data for other use.</value>
        public bool IsExportDataForOtherUse
        {
            get { return _isExportDataForOtherUse; }
            set
            {
                if (_isExportDataForOtherUse != value)
                {
                    _isExportDataForOtherUse = value;
                    // Sets index 4 on every change of this flag.
                    PurposeOptionIndex = 4;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportDataForOtherUse));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [require export password].
        /// </summary>
        /// <value><c>true</c> if [require export password]; otherwise, <c>false</c>.</value>
        public bool RequireExportPassword
        {
            // Queried from the user manager on each read rather than cached.
            get { return _userManager.GetLoginSystemInf().RequireExportPassword; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is export in XML format.
        /// </summary>
        /// <value><c>true</c> if this instance is export in XML format; otherwise, <c>false</c>.</value>
        public bool IsExportInXmlFormat
        {
            get { return _isExportInXmlFormat; }
            set
            {
                if (_isExportInXmlFormat != value)
                {
                    _isExportInXmlFormat = value;
                    // Sets index 5 on every change of this flag.
                    PurposeOptionIndex = 5;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportInXmlFormat));
                }
            }
        }
        /// <summary>
        /// Plain auto-property with no change notification; it holds whatever the most recent
        /// option setter wrote, which is 1, 2, 4 or 5.
        /// </summary>
        public int PurposeOptionIndex { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [is export selected patients enabled].
        /// </summary>
        /// <value><c>true</c> if [is export selected patients enabled]; otherwise, <c>false</c>.</value>
        public bool IsExportSelectedPatientsEnabled
        {
            get { return _isExportSelectedPatientsEnabled; }
            set
            {
                if (_isExportSelectedPatientsEnabled != value)
                {
                    _isExportSelectedPatientsEnabled = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportSelectedPatientsEnabled));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [is export in other formats enabled].
        /// </summary>
        /// <value><c>true</c> if [is export in other formats enabled]; otherwise, <c>false</c>.</value>
        public bool IsExportInOtherFormatsEnabled
        {
            get { return _isExportInOtherFormatsEnabled; }
            set
            {
                if (_isExportInOtherFormatsEnabled != value)
                {
                    _isExportInOtherFormatsEnabled = value;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportInOtherFormatsEnabled));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [is export in native formats enabled].
        /// </summary>
        /// <value><c>true</c> if [is export in native formats enabled]; otherwise, <c>false</c>.</value>
        public bool IsExportInNativeFormatsEnabled
        {
            get { return _isExportInNativeFormatsEnabled; }
            set
            {
                if (_isExportInNativeFormatsEnabled != value)
                {
                    _isExportInNativeFormatsEnabled = value;
                    // The compound assignment can only clear fast views when they are no longer
                    // allowed, never turn them on.
                    ExportFastViews &= ExportFastViewsAllowed;
                    this.EncryptWithPassword &= EncryptWithPasswordAllowed;
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.IsExportInNativeFormatsEnabled));
                    // Raised here because ExportFastViewsAllowed depends on this flag and cannot
                    // announce itself.
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.ExportFastViewsAllowed));
                    this.OnPropertyChanged(CommonHelper.GetPropertyName(() => this.EncryptWithPassword));
                }
            }
        }
        /// <summary>
        /// Gets or sets the columns to display.
        /// </summary>
        /// <value>The columns to display.</value>
        public string ColumnsToDisplay { get; set; }

        /// <summary>
        /// Created lazily on first read and then reused, so bindings always receive the same
        /// command instance.
        /// </summary>
        ICommand _okButtonCommand;
        /// <summary>
        /// OK button command.
        /// </summary>
        public ICommand OkButtonCommand
        {
            get
            {
                if (_okButtonCommand == null)
                    _okButtonCommand = new DelegateCommand<object>(this.OnOkCommand);
                return _okButtonCommand;
            }
        }

        /// <summary>
        /// Created lazily like the OK command; its handler expects the options window as the
        /// command parameter.
        /// </summary>
        ICommand _okExportOptionButtonCommand;
        /// <summary>
        /// OK export option button command.
        /// </summary>
        public ICommand OkExportOptionButtonCommand
        {
            get
            {
                if (_okExportOptionButtonCommand == null)
                    _okExportOptionButtonCommand = new DelegateCommand<object>(this.OnOkExportOptionButtonCommand);
                return _okExportOptionButtonCommand;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBarControlViewModel"/> class.
        /// </summary>
        public ProgressBarControlViewModel(Privevex.Noah.BusinessAPI.BusinessAPI businessApi, PatientManager patientManager, UserManager.UserManager userManager,
            ObservableCollection<object> selectedPatients, int patientsCount, bool isNative, bool isOther)
        {
            // Dependencies are stored first because the setters below read them: the
            // native-formats setter evaluates ExportFastViewsAllowed, which reads _businessApi.
            _businessApi = businessApi;
            _patientManager = patientManager;
            _userManager = userManager;
            MinValue = 0;
            MaxValue = 100;
            IsOkButtonEnabled = false;
            // Set before the purpose flags so that EncryptWithPasswordAllowed already reflects
            // isNative when EncryptWithPassword is assigned at the end.
            IsExportInNativeFormatsEnabled = isNative;
            IsExportInOtherFormatsEnabled = isOther;
            // The condition reduces to isNative: native wins when both families are enabled, the
            // other-use option is chosen only when other formats alone are enabled, and with
            // neither no purpose flag is set.
            if ((isNative && isOther) || isNative)
                IsExportUseOnAnotherInstallation = true;
            else if (isOther)
                IsExportDataForOtherUse = true;

            _selectedPatients = selectedPatients;
            _allOrSearchedPatientsCount = patientsCount;
            // A null or empty selection falls back to exporting the list and leaves the
            // selected-patients option disabled.
            if (IsContains(_selectedPatients))
            {
                IsExportSelectedPatients = true;
                IsExportSelectedPatientsEnabled = true;
            }
            else
                IsExportListPatients = true;

            // The resource text serves as a format string with the count as argument 0, and a null
            // selection counts as 0.
            ExportSelectedPatientsText = string.Format(DefaultConfigurationData.GetResourceByName("PatientDataRes:rbExportSelectedPatients"), _selectedPatients == null ? 0 : _selectedPatients.Count);
            // The full or searched count fills argument 0 of the list label.
            ExportListPatientsText = string.Format(DefaultConfigurationData.GetResourceByName("PatientDataRes:rbExportListPatients"), _allOrSearchedPatientsCount);
            // Order matters for PurposeOptionIndex: with native formats and fast views enabled,
            // the installation flag gives 1, fast views gives 2 while encryption is still false,
            // and enabling encryption then gives 1 again.
            ExportFastViews = _businessApi.FastViewsEnabled;
            // Encryption starts on whenever native formats are enabled, since the allowed flag
            // alone satisfies the condition; when native formats are off the setter rejects the
            // change, so a required password does not turn it on here.
            EncryptWithPassword = _userManager.GetLoginSystemInf().RequireExportPassword || EncryptWithPasswordAllowed;
        }

        /// <summary>
        /// Determines whether [is contains] [the specified patients].
        /// </summary>
        /// <param name="patients">The patients.</param>
        /// <returns>
        /// 	<c>true</c> if [is contains] [the specified patients]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsContains(ObservableCollection<object> patients)
        {
            // True only for a non-null collection with at least one item.
            return patients != null && patients.Count > 0;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Called when [OK command].
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void OnOkCommand(object obj)
        {
            (obj as Window).DialogResult = false;
        }

        /// <summary>
        /// Sets the window result and closes it. When the list export or a non-empty selection
        /// exceeds 5000 patients, the user gets a yes/no question and DialogResult becomes true
        /// only for No; otherwise it is true at once. The selected-count check depends on
        /// IsExportSelectedPatientsEnabled rather than on which option is chosen, so 6000 selected
        /// patients prompt even when the list option is picked. ExportPatients also calls this on
        /// errors, so the same check runs there.
        /// </summary>
        private void OnOkExportOptionButtonCommand(object obj)
        {
            // The command parameter is expected to be the window itself.
            Window window = obj as Window;
            if ((IsExportListPatients && _allOrSearchedPatientsCount > 5000) || (IsExportSelectedPatientsEnabled && _selectedPatients != null && _selectedPatients.Count > 5000))
            {
                string caption = "Noah 4";
                var result = CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("PatientDataRes:tbExportNumberTooHigh"), caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                window.DialogResult = (result == MessageBoxResult.No);
            }
            else
                window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Runs synchronously on the UI thread at DataBind priority, so the calling worker waits
        /// until header and value are applied before it moves to the next patient.
        /// </summary>
        private void UpdateProgressBar(string message, double counter)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
            {
                ProgressBarHeader = message;
                ProgressBarValue = counter;
            }));
        }

        /// <summary>
        /// Nhaxes the export.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="patients">The patients.</param>
        /// <param name="password">The password.</param>
        /// <param name="includeFastViews">Include FastViews.</param>
        /// <returns>List of failed patients.</returns>
        private List<string> NhaxExport(string fileName, ObservableCollection<object> patients, string password, bool includeFastViews, bool isEncrypted = false)
        {
            // Writes all patients to one NHAX file; the password and fast-views flag go to the
            // Nhax_Export constructor, while isEncrypted only switches the type label in audit
            // messages to ENHAX. Per-patient failures are caught, logged and returned as "Last,
            // First" entries, and failures outside the loop are logged and rethrown to
            // ExportPatients.
            try
            {
                // Captured in UTC before any work so that the external event records when the
                // export began.
                DateTime eventStartedTime = DateTime.UtcNow;

                List<string> errorList = new List<string>();
                int progress = 0;
                // The bar's maximum becomes the patient count, so progress is counted in patients.
                this.MaxValue = patients.Count;
                string message = "";
                // The resource is read on the UI thread and later used as a format string, with
                // the current count as argument 0 and the total as argument 1.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
                {
                    message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbExportingPatients");
                }));

                // The using block disposes the writer even if the loop or the finalize call
                // throws.
                using (Nhax_Export exportNhax = new Nhax_Export(fileName, _businessApi, password, includeFastViews))
                {
                    string exportType = isEncrypted ? "ENHAX" : "NHAX";
                    string hipaaMessageExport = "Export type " + exportType + "." + this.ExportNote;
                    // foreach casts each item to Patient; an item of another type throws outside
                    // the per-patient try and aborts the whole export through the outer catch.
                    foreach (Patient pat in patients)
                    {
                        // Incremented before the attempt, so the bar advances for failed patients
                        // too.
                        progress++;
                        try
                        {
                            exportNhax.ExportPatient(pat.ID);

                            if (_businessApi.HIPAALogEnabled)
                            {
                                // One audit entry per exported patient, carrying the export type
                                // and the note.
                                _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportPatients, pat.FirstName, pat.LastName, pat.ID, hipaaMessageExport, null, pat.MiddleName, pat.PatientNo);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs with the exception appended and continues with the next
                            // patient.
                            log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.NhaxExport() " + ex);
                            errorList.Add(pat.LastName + ", " + pat.FirstName);
                        }
                        UpdateProgressBar(String.Format(message, progress, this.MaxValue), progress);
                    }
                    // Users are written after all patients and before finalization, and both run
                    // only once the loop has finished.
                    exportNhax.ExportUsers();
                    exportNhax.NHAX_ExportFinalize();
                
                    if (_businessApi.HIPAALogEnabled)
                    {
                        // The summary uses patients.Count, which includes failures, so 10 patients
                        // with 2 failures still reads "10 patient(s) exported to NHAX."
                        hipaaMessageExport = String.Format("{0} patient(s) exported to {1}.{2}", patients.Count, exportType, this.ExportNote);
                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportPatients, null, null, 0, hipaaMessageExport, null, null, null);
                    }
                }


                // Built after the writer is disposed; it records start time, event type and the
                // attempted patient count.
                ExternalEventRequest eventData = new ExternalEventRequest();
                eventData.EventStartedTime = eventStartedTime;
                eventData.EventType = ExternalEventType.PatientNhaxExport;
                eventData.ExportedPatients = patients.Count;

                // The object returned by the handler is not used.
                DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GenerateExternalEvent, Data = eventData });

                return errorList;
            }
            catch (Exception ex)
            {
                // Logs and rethrows so that ExportPatients shows the general export error.
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.NhaxExport() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Writes an NHA file. The writer first returns one client-info entry per patient, and each
        /// entry is filled with number, names, birth date and the offset returned by ExportPatient.
        /// Users, the client-info table and finalization follow the loop. Unlike the NHAX, CSV and
        /// XML paths, this one raises no external event.
        /// </summary>
        private List<string> NhaExport(string fileName, ObservableCollection<object> patients, bool includeFastViews)
        {
            try
            {
                List<string> errorList = new List<string>();
                int progress = 0;
                this.MaxValue = patients.Count;
                string message = "";
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
                {
                    message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbExportingPatients");
                }));

                using (NHA_Writer exportNha = new NHA_Writer(fileName, 1033, 1033, _businessApi, includeFastViews))
                {
                    // The array length equals patients.Count, and it is indexed by i, which
                    // advances only after a patient's offset has been stored.
                    PatientSectionClientInfo[] patSecInf = exportNha.InitalizeNhaFile(patients.Count);
                    int i = 0;
                    // Only the second pattern is used, for birth dates, which gives eight digits
                    // of year, month and day with no separators.
                    string[] dateFormatInFile = new string[] { @"yyyyMMddTHH:mm:ss", @"yyyyMMdd", "dd.MM.yy", @"yyyyMMddTHH:mm:ss:fff" };

                    string hipaaMessageExport = "Export type NHA." + this.ExportNote;
                    foreach (Patient pat in patients)
                    {
                        progress++;
                        try
                        {
                            // Slot fields are set before ExportPatient; with three patients where
                            // the second one throws, slot 1 is overwritten by the third patient
                            // and slot 2 keeps whatever InitalizeNhaFile put there.
                            patSecInf[i].PatientNo = pat.PatientNo;
                            patSecInf[i].FirstName = pat.FirstName;
                            patSecInf[i].LastName = pat.LastName;
                            // DateTime.MinValue marks an unknown birth date, which is written as
                            // an empty string.
                            if (pat.BirthDate != DateTime.MinValue)
                                patSecInf[i].BirthDay = pat.BirthDate.ToString(dateFormatInFile[1]);
                            else
                                patSecInf[i].BirthDay = string.Empty;
                            // ExportPatient's return value is stored, cast to int, as this
                            // patient's offset.
                            patSecInf[i].FileOffset = (int)exportNha.ExportPatient(pat.ID);
                            i++;
                            if (_businessApi.HIPAALogEnabled)
                            {
                                _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportPatients, pat.FirstName, pat.LastName, pat.ID, hipaaMessageExport, null, pat.MiddleName, pat.PatientNo);
                            }
                        }
                        catch (Exception ex)
                        {
                            log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.NhaExport() " + ex);
                            errorList.Add(pat.LastName + ", " + pat.FirstName);
                        }
                        UpdateProgressBar(String.Format(message, progress, this.MaxValue), progress);
                    }
                    // The user offset is stored on the root section before WriteClientInfo, and
                    // NHA_WriterFinalize comes last.
                    exportNha.rootsection.UserOffset = (int)exportNha.ExportUsers();
                    exportNha.WriteClientInfo(patSecInf);
                    exportNha.NHA_WriterFinalize();

                    if (_businessApi.HIPAALogEnabled)
                    {
                        hipaaMessageExport = String.Format("{0} patient(s) exported to NHA.{1}", patients.Count, this.ExportNote);
                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportPatients, null, null, 0, hipaaMessageExport, null, null, null);
                    }
                }

                return errorList;
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.NhaExport() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Writes patients to CSV through CSV_Export, with the same progress handling, per-patient
        /// error collection, audit logging and external event as the NHAX path; here the audit
        /// entries use the CSV data type and the event is typed as other export.
        /// </summary>
        private List<string> CsvExport(string fileName, ObservableCollection<object> patients)
        {
            try
            {
                DateTime eventStartedTime = DateTime.UtcNow;

                List<string> errorList = new List<string>();
                int progress = 0;
                this.MaxValue = patients.Count;
                string message = "";
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
                {
                    message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbExportingPatients");
                }));

                using (CSV_Export exportCsv = new CSV_Export(_businessApi))
                {
                    // Called once before the loop; the file name is passed here rather than to the
                    // constructor.
                    exportCsv.CSV_Initialize(fileName, false, true);

                    string hipaaMessageExport = "Export type CSV." + this.ExportNote;
                    foreach (Patient pat in patients)
                    {
                        progress++;
                        try
                        {
                            exportCsv.ExportPatient(pat.ID);

                            if (_businessApi.HIPAALogEnabled)
                            {
                                _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportDataCSV, pat.FirstName, pat.LastName, pat.ID, hipaaMessageExport, null, pat.MiddleName, pat.PatientNo);
                            }
                        }
                        catch (Exception ex)
                        {
                            log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.CsvExport() " + ex);
                            errorList.Add(pat.LastName + ", " + pat.FirstName);
                        }
                        UpdateProgressBar(String.Format(message, progress, this.MaxValue), progress);
                    }
                    // Finalization runs after the loop and before the summary audit entry.
                    exportCsv.CSV_ExportFinalize();
                    if (_businessApi.HIPAALogEnabled)
                    {
                        hipaaMessageExport = String.Format("{0} patient(s) exported to CSV.{1}", patients.Count, this.ExportNote);
                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportDataCSV, null, null, 0, hipaaMessageExport, null, null, null);
                    }
                }

                ExternalEventRequest eventData = new ExternalEventRequest();
                eventData.EventStartedTime = eventStartedTime;
                eventData.EventType = ExternalEventType.PatientOtherExport;
                eventData.ExportedPatients = patients.Count;

                DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GenerateExternalEvent, Data = eventData });

                return errorList;
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.CsvExport() " + ex);
                throw;
            }

        }

        /// <summary>
        /// Exports to XML. A failure is detected from a false return of ExportPatient instead of an
        /// exception, so there is no per-patient try, and an exception from any patient aborts the
        /// whole export through the outer catch.
        /// </summary>
        private List<string> XmlExport(string fileName, ObservableCollection<object> patients)
        {
            try
            {
                DateTime eventStartedTime = DateTime.UtcNow;

                List<string> errorList = new List<string>();
                int progress = 0;
                this.MaxValue = patients.Count;
                string message = "";
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
                {
                    message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbExportingPatients");
                }));

                using (PatientsDataXML exportXml = new PatientsDataXML(fileName, _businessApi))
                {
                    string hipaaMessageExport = "Export type XML." + this.ExportNote;
                    foreach (Patient pat in patients)
                    {
                        progress++;

                        if (!exportXml.ExportPatient(pat.ID))
                        {
                            errorList.Add(pat.LastName + ", " + pat.FirstName);
                        }

                        // This per-patient audit entry is written whether or not the patient's
                        // export returned true.
                        if (_businessApi.HIPAALogEnabled)
                        {
                            _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportData_XML, pat.FirstName, pat.LastName, pat.ID, hipaaMessageExport, null, pat.MiddleName, pat.PatientNo);
                        }
                        UpdateProgressBar(String.Format(message, progress, this.MaxValue), progress);
                    }
                    // Finalization runs once, after every patient has been attempted.
                    exportXml.XML_Finalize();

                    if (_businessApi.HIPAALogEnabled)
                    {
                        hipaaMessageExport = String.Format("{0} patient(s) exported to XML.{1}", patients.Count, this.ExportNote);
                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.ExportData_XML, null, null, 0, hipaaMessageExport, null, null, null);
                    }
                }

                ExternalEventRequest eventData = new ExternalEventRequest();
                eventData.EventStartedTime = eventStartedTime;
                eventData.EventType = ExternalEventType.PatientOtherExport;
                eventData.ExportedPatients = patients.Count;

                DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GenerateExternalEvent, Data = eventData });

                return errorList;
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModel.XmlExport() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Starts a new thread that runs the exporter matching the file extension, then returns at
        /// once. Threads created with new Thread are foreground by default, so the process keeps
        /// running until the export ends. Exceptions inside the thread are logged, shown in a
        /// message box on the UI thread, and followed by closing the window.
        /// </summary>
        public void ExportPatients(string fileName, ThreadSafeObservableCollection<object> searchedPatients, bool isSearchResults, ProgressBarWindow window, string password, string recipient, string exportReason)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // An empty or whitespace name ends the thread without a message, and the OK
                    // button stays disabled.
                    if (String.IsNullOrWhiteSpace(fileName))
                    {
                        return;
                    }

                    // Both values must be non-empty for the note to be used; for example, a
                    // recipient without a reason leaves the note empty.
                    if (string.IsNullOrEmpty(recipient) || string.IsNullOrEmpty(exportReason))
                    {
                        this.ExportNote = String.Empty;
                    }
                    else
                    {
                        // The leading space separates the note from "Export type X." in the audit
                        // messages.
                        this.ExportNote =" Export recipient: \"" + recipient + "\"\nExport reason: \"" + exportReason + "\"";
                    }

                    // The extension is compared in lower case, so "Data.NHAX" takes the NHAX path,
                    // and only the last extension counts.
                    string ext = Path.GetExtension(fileName).ToLower();
                    List<string> errorList = null;
                    // Both .nhax and .enhax go to NhaxExport with the password and the fast-views
                    // choice, and only .enhax sets the encrypted flag.
                    switch (ext)
                    {
                        case ".csv":
                            {
                                errorList = CsvExport(fileName, searchedPatients);
                                break;
                            }
                        case ".nha":
                            {
                                errorList = NhaExport(fileName, searchedPatients, this.ExportFastViews);
                                break;
                            }
                        case ".nhax":
                            {
                                errorList = NhaxExport(fileName, searchedPatients, password, this.ExportFastViews);
                                break;
                            }
                        case ".enhax":
                            {
                                errorList = NhaxExport(fileName, searchedPatients, password, this.ExportFastViews, true);
                                break;
                            }
                        case ".xml":
                            {
                                errorList = XmlExport(fileName, searchedPatients);
                                break;
                            }
                    }
                    // Partial failure: the exporter returned normally, but some patients were not
                    // written.
                    if (errorList.Count > 0)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
                        {
                            log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.ProgressBarControlViewModell.ExportPatients errors found when exporting patients. Extension = " + ext);
                            int errorID;
                            string strMessage, errorMsg, errorTitle, caption;
                            // Under 50 failures every name is listed, one per line; with 50 or
                            // more only the generic too-many message is shown.
                            if (errorList.Count < 50)
                            {
                                string patLabel = "";
                                foreach (string pat in errorList)
                                {
                                    patLabel += pat + "\r\n";
                                }

                                // Text.GetError supplies id, title and message for the key, and
                                // the box shows them as "id message".
                                Text.GetError("tbExportPartialFailed", out errorID, out errorTitle, out errorMsg);
                                strMessage = String.Format("{0} {1}", errorID, errorMsg);
                                strMessage += "\r\n" + patLabel;
                                caption = "Noah 4 - " + errorTitle;
                            }
                            else
                            {
                                Text.GetError("tbExportPartialFailedToMany", out errorID, out errorTitle, out errorMsg);
                                strMessage = String.Format("{0} {1}", errorID, errorMsg);
                                caption = "Noah 4 - " + errorTitle;
                            }
                            CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            // Runs after the message box is dismissed, because Show blocks inside
                            // this dispatcher call.
                            this.OnOkExportOptionButtonCommand(window);
                        }));
                    }
                    // Reached after both full and partial success; only an exception skips it.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, (ThreadStart)delegate
                    {
                        this.ProgressBarDesc = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbPatientsExportedSuccessfully");
                    });
                    // Last step of a run that did not throw.
                    this.IsOkButtonEnabled = true;
                }
                catch (Exception ex)
                {
                    // Any exception from an exporter, including the rethrown ones, ends up here;
                    // the OK button stays disabled and the window is closed after the error box.
                    log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnExportPatientsCommand() " + ex);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(() =>
                    {
                        int errorID;
                        string strMessage, errorMsg, errorTitle;
                        Text.GetError("tbExportException", out errorID, out errorTitle, out errorMsg);
                        strMessage = String.Format("{0} {1}", errorID, errorMsg);
                        string caption = "Noah 4 - " + errorTitle;
                        var result = CustomMessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                        OnOkExportOptionButtonCommand(window);
                    }));
                }

            });
            // The thread is not joined, so the caller continues while the export runs.
            thread.Start();
        }

        /// <summary>
        /// Passes the command by reference to _businessApi.HandleNoahDataWrapper, which may replace
        /// it, and returns the possibly replaced object; with no business API nothing is sent and
        /// null is returned.
        /// </summary>
        private Object DatabaseCommandHandler(Object cmd)
        {
            if (_businessApi != null)
            {

                Object command = cmd;
                _businessApi.HandleNoahDataWrapper(ref command);
                return command;
            }

            return null;
        }


        #endregion Methods
    }
}
