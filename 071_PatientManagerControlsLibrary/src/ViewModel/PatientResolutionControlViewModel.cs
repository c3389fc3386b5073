/*
 * Walks through a list of imported patients one at a time and, for each, finds stored patient
 * records that may be the same person. The user can then merge the import into a stored record,
 * store it as a new patient, skip it or cancel. The constructor loads format strings on the UI
 * dispatcher and calls Resolve. Resolve picks the current patient by _index, chooses one of three
 * searches by its BESP ID, and fills PatientDetails with the first candidate preselected. Each
 * button handler writes through DatabaseCommandHandler, bumps a counter and calls Resolve again;
 * once _index passes the end of PatientsToImport, Resolve closes the window. Checkbox actions
 * switch the detail pane between the selected record's description and its sessions, which are
 * loaded on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Reflection;
using Privevex.Noah.BusinessAPI;
using NoahSystemCS_SharedLib;
using Module = Privevex.Noah.BusinessAPI.Module;

namespace PatientManagerControlsLibrary.ViewModel
{
    /// <summary>
    /// ViewModel class for PatientResolutionControl.
    /// </summary>
    public class PatientResolutionControlViewModel : BusinessSystemExternalControlsLibrary.ViewModelBase
    {
        /// <summary>
        /// Every database read and write goes through this object via DatabaseCommandHandler; when
        /// it is null, that helper returns null for every command.
        /// </summary>
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        /// <summary>
        /// Position in PatientsToImport of the next patient Resolve will load. Resolve increments
        /// it right after loading a patient, so while a patient is on screen it equals that
        /// patient's 1-based position, e.g. 1 for the first of three.
        /// </summary>
        private int _index = 0;
        /// <summary>
        /// Outcome counters, each raised by its button handler before Resolve advances, and exposed
        /// through the bindable properties below.
        /// </summary>
        private int _resolvedPatients = 0;
        private int _skippedPatients = 0;
        private int _newPatients = 0;
        /// <summary>
        /// Format strings read from resources in the constructor: _message1 is formatted with the
        /// total patient count, _message2 with the current position and the total.
        /// </summary>
        string _message1 = "";
        string _message2 = "";

        private string _conflictResolutionDesc1;
        private string _conflictResolutionDesc2;
        /// <summary>
        /// Resolve sets this to true for each patient, and the locate methods set it to false when
        /// no candidate record is found.
        /// </summary>
        private bool _isConflictResolvingButtonsEnabled = false;
        private string _cancelButtonText;
        private string _importedPatientDetails;
        private string _internalPatientDetails;
        /// <summary>
        /// Candidate stored records for the current import, rebuilt by each locate method.
        /// GetConflictingPatientsDetail checks the first entry, and OnResolveButtonCommand merges
        /// into whichever entry is checked.
        /// </summary>
        private List<PatientDetail> _patientDetails;
        private List<CommonControlsLibrary.Model.BindablePatientData> _patientsToImport;
        /// <summary>
        /// Fixed at construction. It decides whether a new patient gets a number built from its
        /// database ID or must get one from a dialog, and it is also passed to MatchScore when
        /// ranking name matches.
        /// </summary>
        private bool _isAutomaticNumbering;
        /// <summary>
        /// The import being handled, set by Resolve. Every locate method and button handler reads
        /// it, so they all act on the patient Resolve loaded last.
        /// </summary>
        private CommonControlsLibrary.Model.BindablePatientData _currentPatientToImport;
        private bool _isPatientDetailsVisible;
        private bool _isSessionsVisible;
        private List<CommonControlsLibrary.Model.BindableSessionData> _sessionList;
        public string CancelButtonText
        {
            get
            {
                return _cancelButtonText;
            }
            set
            {
                // Raises PropertyChanged only on an actual change; every bindable property in this
                // class follows the same pattern.
                if (_cancelButtonText != value)
                {
                    _cancelButtonText = value;
                    OnPropertyChanged("CancelButtonText");
                }
            }
        }
        /// <summary>
        /// Backing field for Session List property bound to control
        /// </summary>
        public List<CommonControlsLibrary.Model.BindableSessionData> SessionList
        {
            get
            {
                return _sessionList;
            }
            set
            {
                // Lists compare by reference here, so refilling the same list instance and
                // assigning it again raises no notification; only a different instance or null
                // triggers a refresh.
                if (_sessionList != value)
                {
                    _sessionList = value;
                    OnPropertyChanged("SessionList");
                }
            }
        }
        /// <summary>
        /// Backing field for the flag to show or hide patient details.
        /// </summary>
        public bool IsPatientDetailsVisible
        {
            get
            {
                return _isPatientDetailsVisible;
            }
            set
            {
                if (_isPatientDetailsVisible != value)
                {
                    _isPatientDetailsVisible = value;
                    OnPropertyChanged("IsPatientDetailsVisible");
                }
            }
        }
        /// <summary>
        /// Backing field for the flag to show or hide sessions.
        /// </summary>
        public bool IsSessionsVisible
        {
            get
            {
                return _isSessionsVisible;
            }
            set
            {
                if (_isSessionsVisible != value)
                {
                    _isSessionsVisible = value;
                    OnPropertyChanged("IsSessionsVisible");
                }
            }
        }
        /// <summary>
        /// Backing field for the list of patients to import bound to control
        /// </summary>
        public List<CommonControlsLibrary.Model.BindablePatientData> PatientsToImport
        {
            get
            {
                return _patientsToImport;
            }
            set
            {
                if (_patientsToImport != value)
                {
                    _patientsToImport = value;
                    OnPropertyChanged("PatientsToImport");
                }
            }
        }
        /// <summary>
        /// Backing field for the list of patient details bound to control
        /// </summary>
        public List<PatientDetail> PatientDetails
        {
            get
            {
                return _patientDetails;
            }
            set
            {
                if (_patientDetails != value)
                {
                    _patientDetails = value;
                    OnPropertyChanged("PatientDetails");
                }
            }
        }
        /// <summary>
        /// Backing field for the Imported Patient Details property bound to control
        /// </summary>
        public string ImportedPatientDetails
        {
            get
            {
                return _importedPatientDetails;
            }

            set
            {
                if (_importedPatientDetails != value)
                {
                    _importedPatientDetails = value;
                    OnPropertyChanged("ImportedPatientDetails");
                }
            }
        }
        /// <summary>
        /// Backing field for the Internal Patient Details property bound to control
        /// </summary>
        public string InternalPatientDetails
        {
            get
            {
                return _internalPatientDetails;
            }

            set
            {
                if (_internalPatientDetails != value)
                {
                    _internalPatientDetails = value;
                    OnPropertyChanged("InternalPatientDetails");
                }
            }
        }

        /// <summary>
        /// Backing field for the Conflict Resolution Description property bound to control
        /// </summary>
        public string ConflictResolutionDesc2
        {
            get
            {
                return _conflictResolutionDesc2;
            }

            set
            {
                if (_conflictResolutionDesc2 != value)
                {
                    _conflictResolutionDesc2 = value;
                    OnPropertyChanged("ConflictResolutionDesc2");
                }
            }
        }
        /// <summary>
        /// Backing field for the Conflict Resolution Description property bound to control
        /// </summary>
        public string ConflictResolutionDesc1
        {
            get
            {
                return _conflictResolutionDesc1;
            }

            set
            {
                if (_conflictResolutionDesc1 != value)
                {
                    _conflictResolutionDesc1 = value;
                    OnPropertyChanged("ConflictResolutionDesc1");
                }
            }
        }
        /// <summary>
        /// Backing field for the Resolved Patients property bound to control
        /// </summary>
        public int ResolvedPatients
        {
            get
            {
                return _resolvedPatients;
            }
            set
            {
                // Incrementing with ++ goes through this setter, so each button press that bumps a
                // counter also notifies the view.
                if (_resolvedPatients != value)
                {
                    _resolvedPatients = value;
                    OnPropertyChanged("ResolvedPatients");
                }
            }
        }
        /// <summary>
        /// Backing field for the New Patients property bound to control
        /// </summary>
        public int NewPatients
        {
            get
            {
                return _newPatients;
            }
            set
            {
                if (_newPatients != value)
                {
                    _newPatients = value;
                    OnPropertyChanged("NewPatients");
                }
            }
        }
        /// <summary>
        /// Backing field for the Skiped Patients property bound to control
        /// </summary>
        public int SkippedPatients
        {
            get
            {
                return _skippedPatients;
            }
            set
            {
                if (_skippedPatients != value)
                {
                    _skippedPatients = value;
                    OnPropertyChanged("SkippedPatients");
                }
            }
        }
        /// <summary>
        /// Backing field for the Conflict Resolving ButtonsEnabled property bound to control
        /// </summary>
        public bool IsConflictResolvingButtonsEnabled
        {
            get
            {
                return _isConflictResolvingButtonsEnabled;
            }
            set
            {
                if (_isConflictResolvingButtonsEnabled != value)
                {
                    _isConflictResolvingButtonsEnabled = value;
                    OnPropertyChanged("IsConflictResolvingButtonsEnabled");
                }
            }
        }
        /// <summary>
        /// Resolve turns this off when the import's BESP ID already belongs to a stored patient, so
        /// no new record can be created in that case. It is turned back on when the next patient
        /// loads.
        /// </summary>
        private bool _isNewButtonEnabled;
        public bool IsNewButtonEnabled
        {
            get
            {
                return _isNewButtonEnabled;
            }
            set
            {
                if (_isNewButtonEnabled != value)
                {
                    _isNewButtonEnabled = value;
                    OnPropertyChanged("IsNewButtonEnabled");
                }
            }
        }
        private System.Windows.Input.ICommand _resolveButtonCommand;
        /// <summary>
        /// Gets the Resolve Button Command ICommand 
        /// </summary>
        public System.Windows.Input.ICommand ResolveButtonCommand
        {
            get
            {
                // Created on first read and cached, so the view always gets the same command
                // instance; the other three command properties work the same way.
                if (_resolveButtonCommand == null)
                {
                    _resolveButtonCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnResolveButtonCommand, false);
                }

                return _resolveButtonCommand;
            }
        }
        private System.Windows.Input.ICommand _newButtonCommand;
        /// <summary>
        /// Gets the New Button Command ICommand 
        /// </summary>
        public System.Windows.Input.ICommand NewButtonCommand
        {
            get
            {
                if (_newButtonCommand == null)
                {
                    _newButtonCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnNewButtonCommand, false);
                }

                return _newButtonCommand;
            }
        }
        private System.Windows.Input.ICommand _skipButtonCommand;
        /// <summary>
        /// Gets the Skip Button Command ICommand 
        /// </summary>
        public System.Windows.Input.ICommand SkipButtonCommand
        {
            get
            {
                if (_skipButtonCommand == null)
                {
                    _skipButtonCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnSkipButtonCommand, false);
                }

                return _skipButtonCommand;
            }
        }
        private System.Windows.Input.ICommand _cancelButtonCommand;
        /// <summary>
        /// Gets the Cancel Button Command ICommand 
        /// </summary>
        public System.Windows.Input.ICommand CancelButtonCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                {
                    _cancelButtonCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnCancelButtonCommand, false);
                }

                return _cancelButtonCommand;
            }
        }
        /// <summary>
        /// Backing field for the action to execute on Patient check action.
        /// </summary>
        public System.Action<object> ShowPatientDetailsCheckedAction
        {
            // These three actions are assigned once in the constructor and exposed to the view,
            // which invokes them with a PatientDetail.
            get;
            private set;
        }

        /// <summary>
        /// Backing field for the action to execute on Patient Session check action.
        /// </summary>
        public System.Action<object> ShowSessionsCheckedAction { get; private set; }

        /// <summary>
        /// Backing field for the action to execute on patient selection.
        /// </summary>
        public System.Action<object> SelectPatientCheckedAction { get; private set; }
        public PatientResolutionControlViewModel(object sender, List<CommonControlsLibrary.Model.BindablePatientData> patientsToImport, bool isAutomaticNumbering, Privevex.Noah.BusinessAPI.BusinessAPI businessApi)
        {
            // These fields are set first because Resolve, called below, reads PatientsToImport,
            // _isAutomaticNumbering and _businessApi.
            _businessApi = businessApi;
            PatientsToImport = patientsToImport;
            _isAutomaticNumbering = isAutomaticNumbering;
            // The property is still null here, so combining it with the handler yields a delegate
            // that calls only that handler; the next two lines do the same.
            this.ShowPatientDetailsCheckedAction = ShowPatientDetailsCheckedAction + OnShowPatientDetailsCheckedAction;
            this.ShowSessionsCheckedAction = ShowSessionsCheckedAction + OnShowSessionsCheckedAction;
            this.SelectPatientCheckedAction = SelectPatientCheckedAction + OnSelectPatientCheckedAction;
            // Dispatcher.Invoke runs synchronously, so _message2 is loaded before Resolve formats
            // it below. With three patients, for example, ConflictResolutionDesc1 is formatted
            // with 3.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Threading.ThreadStart)(() =>
            {
                _message1 = BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("PatientDataRes:tbConflictFoundInWELVOLIA");
                _message2 = BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("PatientDataRes:tbResolvingConflictsInWELVOLIA");
                ConflictResolutionDesc1 = String.Format(_message1, PatientsToImport.Count);
            }));
            // Resolve sets both flags again for the first patient and may clear one of them, so
            // these values stay only when the import list is empty.
            IsConflictResolvingButtonsEnabled = true;
            IsNewButtonEnabled = true;
            // Loads the first patient, or closes the window at once if the list is empty;
            // CloseWindow later casts this same sender to a Window.
            Resolve(sender);
            CancelButtonText = BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:cmdCancel");
        }

        /// <summary>
        /// Locate patients with a matching name and resolve the conflicts by either modifying the existing patient record or creating a new patient
        /// </summary>
        private void LocateAndResolve()
        {
            LocateNhaxPatientImportConflicts();
        }
        /// <summary>
        /// Locate patients with a matching BESP ID and resolve the conflicts by determining if patient record needs to be merged (without changing the BESP ID) or if a patient's BESP ID needs to be changed
        /// </summary>
        /// <param name="bespId"></param>
        /// <param name="patientId"></param>
        private void LocateAndResolve(string bespId, int patientId)
        {
            // The patient ID is the one Resolve found for the import's BESP ID, so only that
            // single stored record is offered.
            LocateNhaxPatientImportConflicts(bespId, patientId);
        }
        /// <summary>
        /// WELVOLIA Changes
        /// compare with name and Bespid in WELVOLIA
        /// </summary>
        private void LocateAndResolveWELVOLIA()
        {
            // Asks the database for candidates with SearchBESPID set, without the name filter and
            // ranking used by the name-only search.
            LocateNhaxPatientImportConflictsWELVOLIA();
        }

        /// <summary>
        /// Packs the search flag and the patient's first and last name into a PatientResolveData,
        /// sends it as a GetNoah4PatientsToResolve command and casts the reply to a list. How the
        /// flag changes the query is decided by the command handler.
        /// </summary>
        private List<Noah4Patient> GetPatientsToResolve(bool SearchBESPID, Noah4Patient patient)
        {
            PatientResolveData data = new PatientResolveData()
            {
                SearchBESPID = SearchBESPID,
                FirstName = patient.FirstName,
                LastName = patient.LastName
            };
            return (List<Noah4Patient>)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetNoah4PatientsToResolve, SkipSendEvent = true, Data = data });
        }

        /// <summary>
        /// Method to handle the import conflicts encountered while resolving for a specific patient with BESP ID
        /// </summary>
        private void LocateNhaxPatientImportConflicts(string bespId, int patientId)
        {
            try
            {
                var locatedPatientsDictionary = new Dictionary<Noah4Patient, List<Noah4Patient>>();
                var patientToResolve = _currentPatientToImport.Patient;
                var locatedPatientsToMerge = new List<Noah4Patient>();
                // Fetches the stored patient whose ID Resolve looked up by BESP ID; a null reply
                // leaves the candidate list empty.
                var bespIdMatchPatientToMerge = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetPatient, SkipSendEvent = true, Data = patientId });
                if (bespIdMatchPatientToMerge != null)
                {
                    locatedPatientsToMerge.Add(bespIdMatchPatientToMerge);
                }
                if (locatedPatientsToMerge.Count() > 0)
                {
                    locatedPatientsDictionary.Add(patientToResolve, locatedPatientsToMerge.ToList());
                }
                // No candidate means there is nothing to merge into, so the resolution buttons are
                // disabled and the method ends.
                if (locatedPatientsDictionary.Count == 0)
                {
                    IsConflictResolvingButtonsEnabled = false;
                    return;
                }

                // The dictionary has at most one key, the current import, so this loop runs at
                // most once and PatientDetails receives that single candidate list.
                foreach (var locatedPatientsGroup in locatedPatientsDictionary)
                {
                    PatientDetails = GetConflictingPatientsDetail(locatedPatientsGroup.Value);
                }
            }
            catch (System.Exception e)
            {
                // Logs the error and rethrows with a bare throw, so the original stack trace
                // reaches the command's caller.
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.LocateNhaxPatientImportConflicts() " + e);
                throw;
            }
        }

        /// <summary>
        /// Method to handle the import conflicts encountered while resolving for a specific patient with BESP ID
        /// </summary>
        private void LocateNhaxPatientImportConflictsWELVOLIA()
        {
            try
            {
                var locatedPatientsDictionary = new Dictionary<Noah4Patient, List<Noah4Patient>>();
                var patientToResolve = _currentPatientToImport.Patient;
                // Candidates keep the order the command returns, because no local filtering or
                // sorting follows; the first one is preselected.
                var locatedPatientsToMerge = GetPatientsToResolve(SearchBESPID: true, patientToResolve);
                if (locatedPatientsToMerge.Count() > 0)
                {
                    locatedPatientsDictionary.Add(patientToResolve, locatedPatientsToMerge.ToList());
                }
                if (locatedPatientsDictionary.Count == 0)
                {
                    IsConflictResolvingButtonsEnabled = false;
                    return;
                }

                foreach (var locatedPatientsGroup in locatedPatientsDictionary)
                {
                    PatientDetails = GetConflictingPatientsDetail(locatedPatientsGroup.Value);
                }
            }
            catch (System.Exception e)
            {
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.LocateNhaxPatientImportConflicts() " + e);
                throw;
            }
        }

        /// <summary>
        /// Method to handle the import conflicts encountered while resolving for a specific patient
        /// </summary>
        private void LocateNhaxPatientImportConflicts()
        {
            try
            {
                var locatedPatientsDictionary = new Dictionary<Noah4Patient, List<Noah4Patient>>();
                var patientToResolve = _currentPatientToImport.Patient;
                // Keeps only candidates whose first and last names both match under
                // MyCompareNoCase, sorted by descending MatchScore. The best-scoring record
                // therefore comes first and becomes the preselected entry in
                // GetConflictingPatientsDetail.
                var locatedPatientsToMerge = GetPatientsToResolve(SearchBESPID: false, patientToResolve)
                    .Where(client => client.FirstName.MyCompareNoCase(patientToResolve.FirstName) && client.LastName.MyCompareNoCase(patientToResolve.LastName))
                            .OrderByDescending(client => client.MatchScore(patientToResolve, _isAutomaticNumbering));

                if (locatedPatientsToMerge.Count() > 0)
                {
                    locatedPatientsDictionary.Add(patientToResolve, locatedPatientsToMerge.ToList());
                }
                if (locatedPatientsDictionary.Count == 0)
                {
                    IsConflictResolvingButtonsEnabled = false;
                    return;
                }

                foreach (var locatedPatientsGroup in locatedPatientsDictionary)
                {
                    PatientDetails = GetConflictingPatientsDetail(locatedPatientsGroup.Value);
                }
            }
            catch (System.Exception e)
            {
                log4net.l.log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.LocateNhaxPatientImportConflicts() " + e);
                throw;
            }
        }
        /// <summary>
        /// Get method to handle commands to business API
        /// </summary>
        /// <param name="cmd">command</param>
        /// <returns></returns>
        private object DatabaseCommandHandler(object cmd)
        {
            // HandleNoahDataWrapper takes the command by ref and puts its reply in the same
            // variable, so the returned object is the reply, not the command; each caller casts it
            // to the type its command yields.
            if (_businessApi != null)
            {
                object obj = cmd;
                _businessApi.HandleNoahDataWrapper(ref obj);
                return obj;
            }
            // Without a business API, every command yields null.
            return null;
        }
        /// <summary>
        /// Method to handle show hide patient details checkbox action
        /// </summary>
        /// <param name="obj">selected patient detail</param>
        private void OnSelectPatientCheckedAction(object obj)
        {
            (obj as PatientDetail).IsCheckedPatientDetails = true;
            return;
        }

        /// <summary>
        ///  Method to handle show hide patient details checkbox action
        /// </summary>
        /// <param name="obj">selected patient detail</param>
        private void OnShowPatientDetailsCheckedAction(object obj)
        {
            // Shows the selected record's description and hides the sessions pane. Each handler
            // here sets the two visibility flags opposite to each other, so only one pane shows at
            // a time.
            PatientDetail ptntData = obj as PatientDetail;
            InternalPatientDetails = ptntData.Description;

            IsPatientDetailsVisible = true;
            IsSessionsVisible = false;
            return;
        }
        /// <summary>
        /// Method to handle show hide patient sessions checkbox action
        /// </summary>
        /// <param name="obj">selected patient detail</param>
        private void OnShowSessionsCheckedAction(object obj)
        {
            PatientDetail ptntData = obj as PatientDetail;
            // Cleared first so the view drops the old list. If obj is not a PatientDetail, the
            // sessions pane is shown empty.
            SessionList = null;
            if (ptntData != null)
            {
                // Sessions are fetched from the database on every check, then stored on the detail
                // and bound to SessionList.
                ptntData.SessionsData = GetSessionsData(ptntData.ID);
                SessionList = ptntData.SessionsData;
            }
            IsSessionsVisible = true;
            IsPatientDetailsVisible = false;
        }
        /// <summary>
        /// Create list of valid PatientDetail objects from patient list
        /// </summary>
        /// <param name="patients"></param>
        /// <returns></returns>
        private List<PatientDetail> GetConflictingPatientsDetail(List<Noah4Patient> patients)
        {
            // Wraps each record in a PatientDetail in the order given, so the order of the input
            // decides the default choice.
            List<PatientDetail> patData = new List<PatientDetail>();
            foreach (Noah4Patient patient in patients)
            {
                PatientDetail patDetail = new PatientDetail(patient);
                patData.Add(patDetail);
            }
            // The first entry is checked for merging and its description is shown. An empty input
            // returns an empty list and leaves both panes unchanged.
            if (patData.Count > 0)
            {
                PatientDetail ptntData = patData[0];
                ptntData.IsChecked = true;
                ptntData.IsCheckedPatientDetails = true;
                IsPatientDetailsVisible = true;
                IsSessionsVisible = false;
                InternalPatientDetails = ptntData.Description;
            }
            return patData;
        }

        /// <summary>
        ///Method to get session details on reqest for a patient
        /// </summary>
        /// <param name="patientID"></param>       
        public List<CommonControlsLibrary.Model.BindableSessionData> GetSessionsData(int patientID)
        {
            // The returned list is never null; it is empty when the patient has no sessions or the
            // command returns no session array.
            List<CommonControlsLibrary.Model.BindableSessionData> sessionDataList = new List<CommonControlsLibrary.Model.BindableSessionData>();
            Noah4Session[] patientSessions = DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetNoah4SessionsForPatient, Data = patientID }) as Noah4Session[];
            if (patientSessions != null)
            {
                foreach (Noah4Session patientSession in patientSessions)
                {
                    CommonControlsLibrary.Model.BindableSessionData session = new CommonControlsLibrary.Model.BindableSessionData();

                    // Actions are fetched one session at a time, so a patient with N sessions
                    // costs N+1 commands.
                    Noah4Action[] sessionData = this.DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetNoah4ActionsForSession, Data = patientSession.ID }) as Noah4Action[];
                    // When no action array comes back, the session is still added, but its date,
                    // IDs and actions are left unset.
                    if (sessionData != null)
                    {
                        List<CommonControlsLibrary.Model.BindableActionData> actionDatas = new List<CommonControlsLibrary.Model.BindableActionData>();
                        foreach (Noah4Action sessionAction in sessionData)
                        {
                            CommonControlsLibrary.Model.BindableActionData actionData = new CommonControlsLibrary.Model.BindableActionData();
                            // Module and manufacturer names come from the business API's module
                            // lists; when no module matches, only the manufacturer is looked up.
                            Module module = GetModuleByAction(sessionAction);
                            string manufactName = "";
                            string moduleName = "";
                            if (module != null)
                            {
                                manufactName = module.Manufacturer.Name;
                                moduleName = module.Name;
                            }
                            else
                            {
                                // The manufacturer code is the module ID shifted right by 16 bits.
                                // For example, a ModuleID of 0x00050003 gives code 5, which is
                                // compared with each manufacturer's Code; the first match wins.
                                int manufacturerCode = sessionAction.ModuleID >> 16;
                                foreach (Privevex.Noah.Common.Manufacturer manufact in _businessApi.Manufactures)
                                {
                                    if (manufact.Code == manufacturerCode)
                                    {
                                        manufactName = manufact.Name;
                                        break;
                                    }
                                }
                            }
                            // ActionDetails is built from the initials, then ':' and the
                            // manufacturer, then ' - ' and the module name or the action
                            // description. For example, initials AB, manufacturer M and module X
                            // give "AB:M - X"; with nothing but a description D the result is " -
                            // D".
                            if (!string.IsNullOrWhiteSpace(sessionAction.UserInitials))
                            {
                                actionData.ActionDetails = actionData.ActionDetails + sessionAction.UserInitials;
                            }
                            if (!string.IsNullOrWhiteSpace(manufactName))
                            {
                                actionData.ActionDetails = actionData.ActionDetails + ":" + manufactName;
                            }
                            if (!string.IsNullOrWhiteSpace(moduleName))
                            {
                                actionData.ActionDetails = actionData.ActionDetails + " - " + moduleName;
                            }
                            else
                            {
                                // The ' - ' separator is added even when the description is empty,
                                // so every entry contains it.
                                actionData.ActionDetails = actionData.ActionDetails + " - " + sessionAction.Description;
                            }
                            actionDatas.Add(actionData);
                        }
                        session.CreateDate = patientSession.CreateDate;
                        session.ID = patientSession.ID;
                        session.PatientID = patientSession.PatientID;
                        session.Actions = actionDatas;
                    }
                    sessionDataList.Add(session);
                }
            }
            return sessionDataList;
        }
        /// <summary>
        /// Returns a module for given action
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        private Module GetModuleByAction(Noah4Action act)
        {
            // A direct ModuleID match wins over aliases; ModuleAliases is searched only when none
            // exists.
            foreach (Module mod in _businessApi.Modules)
            {
                if (mod.ModuleID == act.ModuleID)
                {
                    return mod;
                }
            }
            // An alias whose CanReplaceModuleID equals the action's module ID names the module to
            // use instead. The first alias whose target exists in Modules wins, and null means no
            // module was found.
            foreach (ModuleAlias module in _businessApi.ModuleAliases)
            {
                if (module.CanReplaceModuleID == act.ModuleID)
                {
                    foreach (Module mod in _businessApi.Modules)
                    {
                        if (mod.ModuleID == module.ModuleID)
                        {
                            return mod;
                        }
                    }
                }
            }
            return null;
        }        
        /// <summary>
        /// Updates the description property
        /// </summary>
        private void UpdateDescription(string message)
        {
            // Invoked synchronously at DataBind priority on the application dispatcher, so the
            // bound text updates before Resolve returns.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, (System.Threading.ThreadStart)(() =>
            {
                ConflictResolutionDesc2 = message;
            }));
        }
        /// <summary>
        /// Update method to handle existing action from database
        /// </summary>
        /// <param name="noah4Action"></param>
        /// <returns>Updated action</returns>
        private Noah4Action PutNoah4Action(Noah4Action noah4Action)
        {
           // Returns the reply cast to Noah4Action; PutActions does not use the returned value.
           return (Noah4Action)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutNoah4Action, SkipSendEvent = true, Data = noah4Action });
        }
        /// <summary>
        /// Method to return the user id corresponding to initials form the data base
        /// </summary>
        /// <param name="userInitials">User initials</param>
        /// <returns>User id</returns>
        private int GetUserIdFromUserInitials(string userInitials)
        {
            // The reply is unboxed to int, so the command has to return an int for these initials.
            return (int)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetUserIdFromUserInitials, SkipSendEvent = true, Data = userInitials});
        }
        /// <summary>
        /// Put method to handle session into database
        /// </summary>
        /// <param name="noah4Session"></param>
        /// <returns>session resulted from (tho database)post operation</returns>
        private Noah4Session GetPutNoah4Session(Noah4Session noah4Session)
        {
            // The returned session carries the ID assigned by the database, which PutActions
            // writes into the action before saving it.
            return (Noah4Session)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetPutNoah4Session, SkipSendEvent = true, Data = noah4Session });
        }
        /// <summary>
        /// Replaces patient details while resolving conflicts
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private bool UpdatePatientData(ref Noah4Patient p1, Noah4Patient p2)
        {
            // Copies each listed field from p2 onto p1 and always returns true. ID, PatientNo,
            // PatientGUID and LastModifiedDate are not copied, so p1 keeps its database identity
            // and patient number while taking p2's details.
            p1.ActivePatient = p2.ActivePatient;
            p1.Address1 = p2.Address1;
            p1.Address2 = p2.Address2;
            p1.Address3 = p2.Address3;
            p1.BirthDate = p2.BirthDate;
            p1.City = p2.City;
            p1.Country = p2.Country;
            // CreateDate and CreatedBy are copied too, so the merged record carries p2's creation
            // data.
            p1.CreateDate = p2.CreateDate;
            p1.CreatedBy = p2.CreatedBy;
            p1.EMail = p2.EMail;
            p1.FirstName = p2.FirstName;
            p1.Gender = p2.Gender;
            p1.HomePhone = p2.HomePhone;
            p1.Insurance1 = p2.Insurance1;
            p1.Insurance2 = p2.Insurance2;
            p1.LastName = p2.LastName;
            p1.MiddleName = p2.MiddleName;
            p1.MobilePhone = p2.MobilePhone;
            p1.Other1 = p2.Other1;
            p1.Other2 = p2.Other2;
            p1.Physician = p2.Physician;
            p1.Province = p2.Province;
            p1.Referral = p2.Referral;
            p1.Salutation = p2.Salutation;
            p1.SSNumber = p2.SSNumber;
            p1.Title = p2.Title;
            p1.UserID = p2.UserID;
            p1.WorkPhone = p2.WorkPhone;
            p1.Zip = p2.Zip;
            // Copying the BESP ID links the surviving record to the import;
            // PutPatientAndActionsForUpdate also writes it through a separate command.
            p1.BackEndSystemPatientId = p2.BackEndSystemPatientId;
            return true;
        }
        /// <summary>
        /// Updates an existing patient and associated actions while resolving a conflict
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="actions"></param>
        private void PutPatientAndActionsForUpdate(Noah4Patient patient, List<Noah4Action> actions)
        {
            // Saves the merged record and copies back the ID and LastModifiedDate from the reply;
            // the BESP ID command and PutActions below use that ID.
            Noah4Patient newPatient = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutPatient, SkipSendEvent = true, Data = patient });
            patient.ID = newPatient.ID;
            patient.LastModifiedDate = newPatient.LastModifiedDate;

            // The BESP ID is written by its own command, keyed on the patient ID, after the
            // patient itself is stored.
            Noah4UpdatePatientIdBackEndSystemPatientId Noah4UpdateBespId = new Noah4UpdatePatientIdBackEndSystemPatientId();
            Noah4UpdateBespId.PatientID = patient.ID;
            Noah4UpdateBespId.BackEndSystemPatientID = patient.BackEndSystemPatientId;
            DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.UpdatePatientIdBackEndSystemPatientId, Data = Noah4UpdateBespId });
            //update actions
            PutActions(patient, actions);
        }
        /// <summary>
        /// Saves patient and action data to database while creating new patient
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="actions"></param>
        /// <returns></returns>
        private bool PutPatientAndActionsForNew(Noah4Patient patient, List<Noah4Action> actions)
        {
            // The first save creates the record so that it gets an ID and a GUID. PatientNo is
            // settled afterwards, which can take a second save.
            Noah4Patient newPatient = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutPatient, SkipSendEvent = true, Data = patient });
            patient.ID = newPatient.ID;
            patient.LastModifiedDate = newPatient.LastModifiedDate;
            patient.PatientGUID = newPatient.PatientGUID;
            if (_isAutomaticNumbering)
            {
                //ID is unique and this generates a unique PatientNo using the ID at least for the first 9999999 patients sent
                var newPatNo = patient.ID.ToString("D7");
                // For example, ID 42 gives "0000042", while an ID above 9999999 simply gives more
                // digits. The second save happens only when the stored number is empty or differs.
                if ((string.IsNullOrEmpty(patient.PatientNo) || patient.PatientNo != newPatNo))
                {
                    //update with new padded PatNo
                    patient.PatientNo = newPatNo;
                    newPatient = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutPatient, SkipSendEvent = true, Data = patient });
                    patient.LastModifiedDate = newPatient.LastModifiedDate;
                }
            }
            else
            {
                // With manual numbering, a modal dialog edits patient.PatientNo through its view
                // model; the code below treats an unchanged number as no input.
                CommonControlsLibrary.PatientNoInputWindow numWindow = new CommonControlsLibrary.PatientNoInputWindow();
                CommonControlsLibrary.ViewModel.PatientNoInputControlViewModel vwmodel = new CommonControlsLibrary.ViewModel.PatientNoInputControlViewModel(_businessApi, patient);
                numWindow.DataContext = vwmodel;
                // The number is saved before the dialog so it can be compared afterwards.
                string backupPatNo = patient.PatientNo;
                numWindow.ShowDialog();
                if (backupPatNo == patient.PatientNo)
                {
                    //No valid PatNo was given - remove the patient stored above and skip it
                    DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.DeletePatient, SkipSendEvent = true, Data = patient.ID });
                    // False tells OnNewButtonCommand that the record was deleted and its actions
                    // were not saved.
                    return false;
                }
                else
                {
                    //Valid PatNo given - finish patient update in db
                    newPatient = (Noah4Patient)this.DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutPatient, SkipSendEvent = true, Data = patient });
                    patient.LastModifiedDate = newPatient.LastModifiedDate;
                }
            }
            //save actions
            PutActions(patient, actions);
            return true;
        }
        /// <summary>
        /// Saved new action to database with new session while resolving conflicts
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="actions"></param>
        private void PutActions(Noah4Patient patient, List<Noah4Action> actions)
        {
            string errorMsg;
            // A null action list saves nothing.
            if (actions != null)
            {
                foreach (Noah4Action act in actions)
                {
                    errorMsg = string.Empty;
                    // Each action is validated before anything is written for it. A failing action
                    // is only logged, so the remaining actions are still processed.
                    if (CommonUtil.NoahValidateXMLFormat.ValidateActionBlob(act.PublicBlob, act.DataTypeCode, act.DataFmtStd, ref errorMsg))
                    {
                        //save new sessions
                        Noah4Session session = new Noah4Session();
                        // Each valid action gets its own new session, dated with the action's
                        // CreateDate, so N valid actions create N sessions.
                        session.CreateDate = act.CreateDate;
                        session.PatientID = patient.ID;                        
                        session = GetPutNoah4Session(session);
                        // UserID is looked up from the action's initials and SessionID is taken
                        // from the saved session before the action is stored.
                        act.UserID = GetUserIdFromUserInitials(act.UserInitials);
                        act.SessionID = session.ID;
                        PutNoah4Action(act);
                    }
                    else
                    {
                        log4net.l.log.ErrorFormat("Public data in action could not be validated: {0}", errorMsg);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves possible conflicts in the incoming import (patient update) request, otherwise completes the request
        /// </summary>
        /// <param name="sender"></param>
        private void Resolve(object sender)
        {
            // True while _index is inside the list. For example, with three patients, _index
            // values 0, 1 and 2 each load a patient, and at 3 the window is closed.
            if (PatientsToImport.Count >= _index + 1)
            {
                IsConflictResolvingButtonsEnabled = true;
                IsNewButtonEnabled = true;
                // Both button flags are reset just above before the searches run, so a disabled
                // state from the previous patient does not carry over.
                _currentPatientToImport = PatientsToImport[_index];                
                ImportedPatientDetails = PatientsToImport[_index].PatientDescription;
                string bespID = _currentPatientToImport.Bespid;
                // The reply is unboxed to int; a positive value means a stored patient already has
                // this BESP ID.
                int patID = (int)DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetPatientIdByBackEndSystemPatientId, Data = bespID });
                if (patID > 0)
                {
                    log4net.l.log.ErrorFormat("PatientResolutionControlViewModel.Resolve: Resolve hit existing BESPID in database, this should never happen");
                    /* Don't let the user create a new patient until he/she
                     * resolves the BESPIDs. */
                    IsNewButtonEnabled = false;
                    // Only the stored patient with that BESP ID is offered, and New stays
                    // disabled, so the import can only be merged into it or skipped.
                    LocateAndResolve(bespID, patID);
                }
                else
                {
                    // With no BESP ID, candidates are found by name and ranked; otherwise the
                    // SearchBESPID query is used.
                    if (string.IsNullOrEmpty(bespID))
                    {
                        log4net.l.log.ErrorFormat("PatientResolutionControlViewModel.Resolve: Resolve hit with BESPID null or empty, this should never happen");
                        LocateAndResolve();
                    }
                    else
                    {
                        LocateAndResolveWELVOLIA();
                    }
                }
                // Incremented after the search, so _message2 is formatted with the 1-based
                // position and the total, e.g. 1 and 3 for the first of three.
                _index++;
                UpdateDescription(String.Format(_message2, _index, PatientsToImport.Count));
                return;
            }
            // Past the end of the list, the dialog is closed with DialogResult false.
            CloseWindow(sender);
        }
        private void UpdatePatientInWELVOLIA()
        {
            // The command receives WelvoliaID, not Bespid, converted to a string.
            string bespID = _currentPatientToImport.WelvoliaID.ToString();            
            DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.UpdateResolvedPatientInWELVOLIA, Data = bespID });
        }
        /// <summary>
        /// Closes the window
        /// </summary>
        private void CloseWindow(object sender)
        {
            (sender as Window).DialogResult = false;
        }
        #region Event Handler Methods
        /// <summary>
        /// Method to handle Resolve Button Command
        /// </summary>
        /// <param name="sender">Window that initiated the command</param>
        private void OnResolveButtonCommand(object sender)
        {
            try
            {
                if (log4net.l.log.IsDebugEnabled)
                {
                     log4net.l.log.DebugFormat("Enter: {0}", MethodBase.GetCurrentMethod().Name);
                }

                // Get the patient protoype info from the list and write it to the database as a regular patient record.
                PatientDetail selectedDetail = PatientDetails.Where(p => p.IsChecked).FirstOrDefault();
                // Without a checked entry the click does nothing: no counter changes and the same
                // patient stays on screen.
                if (selectedDetail == null)
                {
                    return; 
                }
                // importPatient is the checked stored record and dbPatient is the incoming import.
                // UpdatePatientData overwrites the stored record with the import's fields while
                // keeping its ID and patient number.
                Noah4Patient importPatient = selectedDetail.Patient;
               
                //Step 1. Update Patient
                Noah4Patient dbPatient = _currentPatientToImport.Patient;
                List<Noah4Action> noah4Actions = _currentPatientToImport.Noah4Actions;
                // UpdatePatientData always returns true, so the save and UpdatePatientInWELVOLIA
                // always run.
                if (UpdatePatientData(ref importPatient, dbPatient))
                {
                    PutPatientAndActionsForUpdate(importPatient, noah4Actions);
                    UpdatePatientInWELVOLIA();
                }
                // The merge is counted, and then Resolve moves to the next patient or closes the
                // window.
                ResolvedPatients++;
                Resolve(sender);
            }
            catch (System.Exception e)
            {
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnResolveButtonCommand() " + e);
                throw;
            }
        }
        /// <summary>
        /// Method to handle New Button Command
        /// </summary>
        /// <param name="sender">Window that initiated the command</param>
        private void OnNewButtonCommand(object sender)
        {
            try
            {
                if (log4net.l.log.IsDebugEnabled)
                {
                    log4net.l.log.DebugFormat("Enter: {0}", MethodBase.GetCurrentMethod().Name);
                }
                
                // The import itself is saved as a new record, whichever candidate is checked.
                Noah4Patient patient = _currentPatientToImport.Patient;
                List<Noah4Action> noah4Actions = _currentPatientToImport.Noah4Actions;
                // UpdatePatientInWELVOLIA runs only when a patient number was settled; NewPatients
                // and the advance to the next patient happen in both cases.
                if(PutPatientAndActionsForNew(patient, noah4Actions))
                {
                    UpdatePatientInWELVOLIA();
                }
                NewPatients++;
                Resolve(sender);
            }
            catch (System.Exception e)
            {
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnNewButtonCommand() " + e);
                throw;
            }
        }
        /// <summary>
        /// Method to handle Skip Button Command
        /// </summary>
        /// <param name="sender">Window that initiated the command</param>
        private void OnSkipButtonCommand(object sender)
        {
            try
            {
                // Nothing is written for a skipped patient; only the counter changes before the
                // next one loads.
                SkippedPatients++;

                Resolve(sender);
            }
            catch (System.Exception e)
            {
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnSkipButtonCommand() " + e);
                throw;
            }
        }
        /// <summary>
        /// Method to handle Canel Button Command
        /// </summary>
        /// <param name="sender">Window that initiated the command</param>
        private void OnCancelButtonCommand(object sender)
        {
            try
            {
               // Closes with DialogResult false, just as reaching the end of the list does, and
               // leaves the counters and the remaining imports as they stand.
               CloseWindow(sender);
            }
            catch (System.Exception e)
            {
                log4net.l.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListFieldsSetupControlViewModel::OnCancelButtonCommand() " + e);
                throw;
            }
        }
        #endregion // Event Handler Methods
    }
}
