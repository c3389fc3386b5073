/*
 * Builds a side-by-side comparison of patient records and merges the duplicates into one master
 * record. LoadPatients fetches each patient's fields, comment, image and non-archived actions
 * through the business API command wrapper. It turns them into MergePatient rows with aligned
 * field lists and date-grouped action headers, then orders them by latest action and marks the
 * first one as master. The merge command takes the master and the other included patients, locks
 * all their IDs and asks for confirmation. It then sends the merge command, writes a journal
 * action for the master, logs HIPAA activity, unlocks the IDs and raises MergeFinished. The
 * MergePatients collection and the _isMerged flag are shared between loading and merging:
 * LoadPatients clears the flag and a successful merge sets it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Controls;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.BusinessAPI;
using log4net;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Action = System.Action;
using log = log4net.l;

namespace CommonControlsLibrary.ViewModel
{
    /// <summary>
    /// Holds one merge session. Call LoadPatients, either directly or through the list constructor,
    /// before the merge command can do anything, because CanMerge needs a master and at least one
    /// duplicate in MergePatients.
    /// </summary>
    public class MergeControlViewModel : ViewModelBase
    {
        #region Delegates

        /// <summary>
        /// Receives the master's ID and the IDs of the patients merged into it, in the same order
        /// as the included non-master rows of MergePatients.
        /// </summary>
        public delegate void MergeFinishedEventHandler(int masterPatientId, int[] duplicatePatientIds);
        #endregion

        #region Private Members

        private BusinessAPI _businessApi;
        /// <summary>
        /// Set once the merge command has been sent and cleared by LoadPatients. While it is set,
        /// CanMerge returns false and MergeVisibility is Hidden.
        /// </summary>
        private bool _isMerged;
        /// <summary>
        /// Filled through the out parameter of the confirmation box. Once the user ticks it, later
        /// merges skip the warning dialog.
        /// </summary>
        private bool _doNotShowAgainBefore;
        /// <summary>
        /// Filled through the out parameter of the finished box. Once ticked, the completion dialog
        /// is no longer shown.
        /// </summary>
        private bool _doNotShowAgainAfter;
        /// <summary>
        /// Passed to both message boxes to decide whether they offer the do-not-show-again option.
        /// </summary>
        private bool _showDoNotShowAgain;
        private ObservableCollection<MergePatient> _mergePatients;

        private ICommand _mergeCommand;
        private ICommand _previousCommand;
        private ICommand _nextCommand;
        private ICommand _closeCommand;
        #endregion

        #region Events

        public event MergeFinishedEventHandler MergeFinished;
        public event Action Previous;
        public event Action Next;
        public event Action Close;
        #endregion

        #region Public Members

        /// <summary>
        /// Only stores the API and the option flag. MergePatients stays an empty collection until
        /// LoadPatients runs.
        /// </summary>
        public MergeControlViewModel(BusinessAPI businessApi, bool showDoNotShowAgain = true)
        {
            _businessApi = businessApi;
            _showDoNotShowAgain = showDoNotShowAgain;
        }

        /// <summary>
        /// Chains to the basic constructor first so that _businessApi is set before LoadPatients
        /// uses it.
        /// </summary>
        public MergeControlViewModel(BusinessAPI businessApi, List<int> patientIds, bool showDoNotShowAgain = true) : this(businessApi, showDoNotShowAgain)
        {
            LoadPatients(patientIds);
        }

        /// <summary>
        /// Replaces MergePatients with one row per ID, sorted newest-first by latest action date.
        /// Any exception is logged and rethrown. With an empty list, reading MergePatients[0]
        /// throws, so at least one ID is required.
        /// </summary>
        public void LoadPatients(List<int> patientIds)
        {
            try
            {
                // Clears the merged state so that a reload of the same view makes the merge
                // command available again.
                _isMerged = false;
                var mergePatients = new List<MergePatient>();

                foreach (var each in patientIds)
                {
                    Noah4Patient patient = null;
                    // GetPatient fills patient by reference; the code below reads its properties
                    // without a null check.
                    GetPatient(_businessApi, each, ref patient);
                    var mergePatient = new MergePatient
                        {
                            PatientId = patient.ID,
                            FirstName = patient.FirstName,
                            LastName = patient.LastName
                        };
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldFirstName"),
                            text: patient.FirstName));
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldMiddleName"),
                            text: patient.MiddleName));
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldLastName"),
                            text: patient.LastName));
                    // DateTime.MinValue is treated as no birth date, so the field gets null text
                    // and can be dropped as empty.
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldBirthDate"),
                            text: patient.BirthDate == DateTime.MinValue ? null : patient.BirthDate.ToShortDateString()));
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldSSNumber"),
                            text: patient.SSNumber));
                    // Adds the image row with null text, so whether this row is kept depends on
                    // GetPatientImage returning an image.
                    mergePatient.PatientFields.Add(new NameAndValue(FieldName("fieldImage"), null, GetPatientImage(_businessApi, each), null, true));

                    // The full comment text stays in toolTip while comments may be shortened for
                    // display.
                    string toolTip, comments = toolTip = GetPatientComments(_businessApi, each, 1);
                    // Texts of 13 or more characters become their first 10 characters plus "...",
                    // which is 13 characters in all. A 20-character comment is shown as 10
                    // characters and an ellipsis, while a 12-character comment is shown unchanged.
                    if (comments.Length >= 13)
                        comments = comments.Substring(0, 10) + "...";
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldComments"),
                            text: comments,
                            toolTip: toolTip));

                    // Gender 1 and 2 map to the localized male and female texts. Any other value
                    // leaves an empty string, which the loop below turns into null.
                    string gender = "";
                    if (patient.Gender == 1)
                        gender = FieldName("fieldMale");
                    if (patient.Gender == 2)
                        gender = FieldName("fieldFemale");

                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldGender"),
                            text: gender));
                    mergePatient.PatientFields.Add(
                        new NameAndValue(
                            name: FieldName("fieldCity"),
                            text: patient.City));

                    // Normalizes the fields so that the empty-row removal further down treats
                    // whitespace-only text the same as missing text.
                    foreach(var each1 in mergePatient.PatientFields)
                    {
                        if (each1.Text != null && each1.Text.Trim().Length == 0)
                            each1.Text = null;

                        // A field that shows only an image keeps no tooltip.
                        if (each1.Text == null && each1.Image != null)
                            each1.ToolTip = null;
                    }

                    // Actions are grouped into one header per calendar day of their CreateDate.
                    var sessionHeaders = new List<SessionHeader>();

                    foreach (var action in GetActionsForPatient(_businessApi, patient.ID))
                    {
                        // Archived actions are neither shown nor counted toward the patient's
                        // latest modification date.
                        if (action.IsArchived)
                            continue;

                        // At most one header exists per date, because a new one is added only when
                        // this lookup finds none, so SingleOrDefault cannot see duplicates.
                        var sessionHeader = sessionHeaders.SingleOrDefault(x => x.CreateDate.Date == action.CreateDate.Date);
                        if (sessionHeader == null)
                        {
                            sessionHeader = new SessionHeader(action.CreateDate.Date);
                            sessionHeaders.Add(sessionHeader);
                        }

                        var manufacturerName = GetManufacturerName(_businessApi, action);
                        var moduleName = GetModuleName(_businessApi, action);
                        // The " - " separator appears only when both names are non-empty. For
                        // example, initials AB with manufacturer X and no module name give "
                        // AB:X".
                        var divider = string.IsNullOrEmpty(manufacturerName) || string.IsNullOrEmpty(moduleName) ? "" : " - ";
                        var actionText = string.Format(" {0}:{1}{2}{3}",
                                                       action.UserInitials,
                                                       manufacturerName,
                                                       divider,
                                                       moduleName);

                        sessionHeader.ActionHeaders.Add(
                            new ActionHeader(action.Description,
                                             actionText,
                                             action.DataTypeCode,
                                             action.UserInitials,
                                             action.LastModifiedDate.Date.ToShortDateString()));

                        // Keeps the latest LastModifiedDate of the patient's non-archived actions;
                        // the patients are sorted by it below.
                        if(mergePatient.LastModifiedDate < action.LastModifiedDate)
                            mergePatient.LastModifiedDate = action.LastModifiedDate;
                    }

                    // Day headers are shown newest day first.
                    mergePatient.SessionHeaders = new ObservableCollection<SessionHeader>();
                    foreach (var each2 in sessionHeaders.OrderByDescending(x => x.CreateDate))
                        mergePatient.SessionHeaders.Add(each2);

                    // Every loaded patient starts out included, so by default all non-master rows
                    // become duplicates in GetMergeParameters.
                    mergePatient.IsIncluded = true;
                    mergePatients.Add(mergePatient);

                    // Each viewed patient is recorded as a view activity when HIPAA logging is on.
                    if (_businessApi.HIPAALogEnabled)
                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.View, patient.FirstName, patient.LastName, patient.ID,
                            "Merge View", null, patient.MiddleName, patient.PatientNo);
                }

                // Assigning through the property raises the change notifications for the list and
                // for all four button visibilities.
                MergePatients = new ObservableCollection<MergePatient>();

                foreach (var each in mergePatients.OrderByDescending(x => x.LastModifiedDate))
                    MergePatients.Add(each);

                // The patient with the most recent action becomes the default master. If patient B
                // has an action dated later than any of patient A's, B is listed first and marked
                // master.
                MergePatients[0].IsMaster = true;

                // Runs backwards so that RemoveAt does not shift the indexes still to be visited.
                // Every row was built with the same fields in the same order, so index count
                // refers to the same field in each patient. A field row is removed from all
                // patients only when none of them has text or an image there, which keeps the
                // columns aligned.
                for (var count = MergePatients.First().PatientFields.Count - 1; count >= 0; count--)
                {
                    var hasData = false;
                    foreach (var each in MergePatients)
                        hasData |= (each.PatientFields[count].Text != null || each.PatientFields[count].Image != null);

                    if (!hasData)
                    {
                        foreach (var each in MergePatients)
                            each.PatientFields.RemoveAt(count);
                    }
                }

                // Finds the largest LineCount among the patients.
                var linecount = 0;
                foreach (var each in MergePatients)
                    if (linecount < each.LineCount)
                        linecount = each.LineCount;

                // Pads each patient with placeholder objects up to that maximum. With LineCount
                // values 5 and 8, the first patient gets 3 placeholders and the second none.
                foreach (var each in MergePatients)
                {
                    for (int index = linecount - each.LineCount; index > 0; index--)
                        each.Placeholders.Add(new object());
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and rethrows it, so the caller sees the original exception and
                // MergePatients may still hold its previous value.
                log.log.Error("CommonControlsLibrary.ViewModel.MergeControlViewModel::LoadPatients() " + ex);
                throw;
            }
        }

        #endregion
        #region Additional Private methods

        /// <summary>
        /// Returns the localized business-system text when ModuleID is 0. Otherwise it returns the
        /// name of the manufacturer whose Code equals the upper 16 bits of ModuleID, or null if
        /// none matches.
        /// </summary>
        private string GetManufacturerName(BusinessAPI businessApi, Noah4Action action)
        {
            if (action.ModuleID != 0)
            {
                // For example, a ModuleID of 0x00020005 shifted right by 16 gives 2.
                var manId = action.ModuleID >> 16; //this leaves one with the Manufacturer ID
                foreach (var manufactory in businessApi.Manufactures)
                {
                    if (manufactory.Code == manId)
                    {
                        return manufactory.Name;
                    }
                }
            }
            else
            {
                return DefaultConfigurationData.GetEmbeddedResourceByName("tbBusinessSystem");
            }
            return null;
        }

        /// <summary>
        /// Looks up the exact ModuleID in the modules and then in the mobile apps, and finally
        /// tries an alias whose CanReplaceModuleID matches. An alias hit returns the name of the
        /// module it points to. ModuleID 0 or no match gives null.
        /// </summary>
        private string GetModuleName(BusinessAPI businessApi, Noah4Action action)
        {
            if (action.ModuleID != 0)
            {
                var moduleId = action.ModuleID;
                foreach (var module in businessApi.Modules)
                {
                    if (module.ModuleID == moduleId)
                    {
                        return module.Name;
                    }
                }

                foreach (var mobileApp in businessApi.MobileApps)
                {
                    if (mobileApp.ModuleID == moduleId)
                    {
                        return mobileApp.Name;
                    }
                }

                // An alias is only followed into Modules, not into MobileApps, and the first alias
                // with a resolvable module wins.
                foreach (var alias in businessApi.ModuleAliases)
                {
                    if (alias.CanReplaceModuleID == action.ModuleID)
                    {
                        foreach (var module in businessApi.Modules)
                        {
                            if (module.ModuleID == alias.ModuleID)
                            {
                                return module.Name;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a localized label from the PatientDataRes resource group. For example,
        /// "fieldCity" is looked up as "PatientDataRes:fieldCity".
        /// </summary>
        private string FieldName(string field)
        {
            return DefaultConfigurationData.GetResourceByName(string.Format("PatientDataRes:{0}", field));
        }

        /// <summary>
        /// The wrapper takes its argument by reference and may replace it, so the command is copied
        /// into a local and whatever object the wrapper leaves there is returned.
        /// </summary>
        private object DatabaseCommandHandler(BusinessAPI businessApi, object cmd)
        {
            object _cmd = cmd;
            businessApi.HandleNoahDataWrapper(ref _cmd);
            return _cmd;
        }
        /// <summary>
        /// Sets patient to the wrapper's result cast to a patient, which is null if the result is
        /// of another type. Exceptions are logged and rethrown.
        /// </summary>
        private void GetPatient(BusinessAPI businessApi, int patientID, ref Noah4Patient patient)
        {
            try
            {
                patient = DatabaseCommandHandler(businessApi, new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = patientID }) as Noah4Patient;
            }
            catch (Exception ex)
            {
                log.log.ErrorFormat("CommonControlsLibrary.ViewModel.MergeControlViewModel::GetPatient: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Sends a request for all data types (DataTypes is null). The reply is expected to be a
        /// system command whose Data carries the action list, and any other reply shape yields an
        /// empty list.
        /// </summary>
        private List<Noah4Action> GetActionsForPatient(BusinessAPI businessApi, int patientId)
        {
            try
            {
                var patienActions = new List<Noah4Action>();
                var noah4PatientActions = new Noah4PatientActions {PatientID = patientId, DataTypes = null};
                var id = DatabaseCommandHandler(businessApi,
                    new Noah4SystemCommand
                    {
                        Command = Noah4SystemCommandEnum.GetActionsForPatient,
                        Data = noah4PatientActions
                    }) as Noah4SystemCommand;

                // A null reply or a reply whose Data is not an actions object both end in an empty
                // list rather than an error.
                if (id != null)
                {
                    var patientActions = id.Data as Noah4PatientActions;
                    if (patientActions != null)
                    {
                        foreach (var getAction in patientActions.Actions)
                        {
                            patienActions.Add(getAction);
                        }
                    }
                }

                return patienActions;
            }
            catch (Exception ex)
            {
                log.log.ErrorFormat("CommonControlsLibrary.ViewModel.MergeControlViewModel::GetActionsForPatient: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns an empty string when nothing comes back or the comment bytes are null. The bytes
        /// are decoded as UTF-16 only when format is 1; any other format also yields an empty
        /// string.
        /// </summary>
        public string GetPatientComments(BusinessAPI businessApi, int patientId, int format)
        {
            try
            {
                var comment = "";
                var cmd =
                    DatabaseCommandHandler(businessApi,
                        new Noah4SystemCommand
                            {
                                Command = Noah4SystemCommandEnum.GetPatientComment,
                                Data = new Noah4PatientComment
                                {
                                    PatientID = patientId,
                                    Format = format
                                }
                            }) as Noah4PatientComment;

                if (cmd != null)
                {
                    if ((cmd.Comment != null) && (format == 1))
                    {
                        comment = System.Text.Encoding.Unicode.GetString(cmd.Comment);
                    }                    
                }
                return comment;
            }
            catch (Exception ex)
            {
                log.log.ErrorFormat("CommonControlsLibrary.ViewModel.MergeControlViewModel::GetPatientComments: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Requests the patient's data with DataType 1 and turns the returned bytes into a
        /// thumbnail, or returns null when the reply is not patient data.
        /// </summary>
        public BitmapImage GetPatientImage(BusinessAPI businessApi, int patientId)
        {
            try
            {
                BitmapImage img = null;

                var data =
                    DatabaseCommandHandler(businessApi,
                        new Noah4SystemCommand
                        {
                            Command = Noah4SystemCommandEnum.GetPatientData,
                            Data = new Noah4PatientData
                            {
                                PatientID = patientId,
                                DataType = 1
                            }
                        }) as Noah4PatientData;
                
                if (data != null)
                {
                    img = ImageUtility.GetThumbnail(data.Data);
                }
                return img;
            }
            catch (Exception ex)
            {
                log.log.ErrorFormat("CommonControlsLibrary.ViewModel.MergeControlViewModel::GetPatientData: {0}", ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// The setter raises the visibility notifications as well, so bindings re-read all four
        /// button visibilities whenever the list is replaced. This is the only place those
        /// notifications are raised.
        /// </summary>
        public ObservableCollection<MergePatient> MergePatients
        {
            set
            {
                _mergePatients = value;
                OnPropertyChanged("MergePatients");
                OnPropertyChanged("MergeVisibility");
                OnPropertyChanged("PreviousVisibility");
                OnPropertyChanged("NextVisibility");
                OnPropertyChanged("CloseVisibility");
            }
            // Lazily creates an empty collection, so the getter never returns null.
            get { return _mergePatients ?? (_mergePatients = new ObservableCollection<MergePatient>()); }
        }

        /// <summary>
        /// Created once; CanMerge controls whether the command can run.
        /// </summary>
        public ICommand MergeCommand
        {
            get { return _mergeCommand ?? (_mergeCommand = new DelegateCommand<object>(OnMergeCommand, CanMerge, true)); }
        }

        /// <summary>
        /// Shown only while someone listens to MergeFinished and no merge has completed yet.
        /// Hidden, unlike Collapsed, keeps the button's layout space.
        /// </summary>
        public Visibility MergeVisibility
        {
            get
            {
                if (MergeFinished != null && !_isMerged)
                    return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Locks every involved ID, confirms with the user, merges, writes the journal and audit
        /// entries, unlocks, and notifies listeners. Does nothing when GetMergeParameters finds no
        /// master or no duplicates.
        /// </summary>
        private void OnMergeCommand(object sender)
        {
            // The current patient ID is captured before the merge so it can be reselected
            // afterward. Zero means no current patient.
            var currentPatientId = _businessApi.CurrentPatient?.Id ?? 0;

            MergePatient masterPatient;
            List<MergePatient> duplicatePatients;
            if (GetMergeParameters(out masterPatient, out duplicatePatients))
            {
                // The lock list holds the duplicates followed by the master.
                var mergePatientIds = duplicatePatients.ToList();
                mergePatientIds.Add(masterPatient);
                // Tracks whether MergeFinished has already been raised, so the catch block does
                // not raise it a second time.
                var finishedRaised = false;

                try
                {
                    // A null or empty array of failures means every ID was locked. Otherwise the
                    // else branch reports the first blocked patient.
                    var lockFails = _businessApi.LockPatientIDsForDelete(mergePatientIds.Select(x => x.PatientId).ToArray());
                    if (lockFails == null || lockFails.Length == 0)
                    {
                        var message = Text.Get("MiscRes:txtMergeWarningDialog");
                        var caption = Text.Get("MiscRes:titleMergeWindow");
                        // Skipped once do-not-show-again was ticked. Returning on Cancel still
                        // runs the finally block, which unlocks the IDs because mergePatientIds is
                        // still set.
                        if (!_doNotShowAgainBefore &&
                            CustomMessageBox.ShowContinueCancel(message, caption, MessageBoxImage.None, _showDoNotShowAgain, out _doNotShowAgainBefore) == MessageBoxResult.Cancel)
                            return;

                        object cmd = new Noah4SystemCommand
                        {
                            Command = Noah4SystemCommandEnum.MergeDuplicatePatients,
                            Data = new MergeDuplicatePatientsData
                            {
                                MasterPatientId = masterPatient.PatientId,
                                DuplicatePatientIds = duplicatePatients.Select(x => x.PatientId).ToArray()
                            }
                        };

                        _businessApi.HandleNoahDataWrapper(ref cmd);
                        // Set right after the merge command so that a later failure in the journal
                        // or logging steps can still be recognized in the catch block.
                        _isMerged = true;

                        // Records the merge as a new journal action on the master before the IDs
                        // are unlocked.
                        AddMergeJournalAction(masterPatient, duplicatePatients);

                        if (_businessApi.HIPAALogEnabled)
                        {
                            foreach (var each in duplicatePatients)
                            {
                                _businessApi.HIPAALogPatientActivity(
                                    HIPAPatientActivityInf.Delete,
                                    each.FirstName, each.LastName, each.PatientId,
                                    $"Patient record merged to patient {masterPatient.PatientId}",
                                    null,
                                    each.MiddleName,
                                    each.PatientNo);

                                // Logs each action of a merged patient as a delete activity, using
                                // its data type code.
                                foreach (var session in each.SessionHeaders)
                                {
                                    foreach (var action in session.ActionHeaders)
                                    {
                                        _businessApi.HIPAALogActionActivity(
                                            HIPAActionActivityInf.Delete,
                                            action.TypeCode,
                                            $"action added via merge with {masterPatient.PatientId}",
                                            null);
                                    }
                                }
                            }
                            // One modify entry for the master lists the merged IDs joined with
                            // commas, for example "... with patients 12,15".
                            _businessApi.HIPAALogPatientActivity(
                                HIPAPatientActivityInf.Modify,
                                masterPatient.FirstName, masterPatient.LastName, masterPatient.PatientId,
                                "patient record via merge process with patients " + string.Join(",", duplicatePatients.Select(x => x.PatientId)),
                                null,
                                masterPatient.MiddleName,
                                masterPatient.PatientNo);
                        }

                        // Unlocks on the success path. Clearing the list afterward keeps the
                        // finally block from unlocking a second time.
                        _businessApi.UnlockPatientIDs(mergePatientIds.Select(x => x.PatientId).ToArray());
                        mergePatientIds = null;

                        // Only when the master was the current patient, a background thread clears
                        // the current patient and then selects it again.
                        if (currentPatientId == masterPatient.PatientId)
                        {
                            var thread = new System.Threading.Thread(() =>
                            {
                                System.Threading.Thread.CurrentThread.IsBackground = true;
                                // Waits one second before switching patients; the thread is marked
                                // as background so it does not keep the process alive.
                                System.Threading.Thread.Sleep(1000);

                                int lockFail;
                                // Sets the current patient to 0 first, so the following call makes
                                // a real switch back to the master.
                                _businessApi.SetCurrentPatientIDEx(0, out lockFail);

                                var switchResult = _businessApi.SetCurrentPatientIDEx(
                                    currentPatientId, out lockFail);
                                // Success and any unlisted result show nothing. A user lock shows
                                // its own message, and the other four listed failures share the
                                // module-locked message.
                                switch (switchResult)
                                {
                                    case BusinessAPI.SwitchPatientRes.Success:
                                        break;

                                    case BusinessAPI.SwitchPatientRes.FailureUserLockedPatient:
                                        message = Text.Get("ErrorMessagesRes:tbPatientLockedByUser");
                                        caption = "Noah 4";
                                        CustomMessageBox.Show(message, caption, MessageBoxButton.OK,
                                            MessageBoxImage.None);
                                        break;

                                    case BusinessAPI.SwitchPatientRes.FailureModuleLockedPatient:
                                    case BusinessAPI.SwitchPatientRes.Failure:
                                    case BusinessAPI.SwitchPatientRes.FailureConfidentalPatient:
                                    case BusinessAPI.SwitchPatientRes.FailureInactivePatient:
                                        message = Text.Get("ErrorMessagesRes:tbPatientLockedByModule");
                                        caption = "Noah 4";
                                        CustomMessageBox.Show(message, caption, MessageBoxButton.OK,
                                            MessageBoxImage.None);
                                        break;

                                    default:
                                        break;
                                }
                            });
                            thread.Start();
                        }

                        // Reuses the message and caption variables, which the background thread's
                        // lambda also writes to.
                        message = Text.Get("MiscRes:txtMergeFinishedDialog");
                        caption = Text.Get("MiscRes:titleMergeWindow");
                        if (!_doNotShowAgainAfter)
                            CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.None, _showDoNotShowAgain,
                                                  out _doNotShowAgainAfter);

                        // Set before invoking, so that an exception thrown by a subscriber does
                        // not make the catch block raise the event again.
                        finishedRaised = true;
                        MergeFinished?.Invoke(masterPatient.PatientId, duplicatePatients.Select(x => x.PatientId).ToArray());
                    }
                    else
                    {
                        //show lock message
                        var failedPatient =
                            mergePatientIds.First(
                            x => lockFails.Select(y => y.PatientID).ToArray().Contains(x.PatientId));

                        // Names the first patient, in lock-list order, whose ID appears among the
                        // lock failures. Nothing was merged, and the finally block still unlocks
                        // all IDs.
                        CustomMessageBox.Show(
                            string.Format(
                                DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbMergePatientsLocked"),
                                failedPatient.FirstName, failedPatient.LastName),
                            DefaultConfigurationData.GetResourceByName("MiscRes:cmdMergePatientsToolTip"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);
                    }
                }
                catch (Exception ex)
                {
                    log.log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::MergeWindowViewModel_Merge() " +
                        ex);
                    CustomMessageBox.Show(ex.Message, Text.Get("MiscRes:titleMergeWindow"), MessageBoxButton.OK, MessageBoxImage.Error);
                    // If the merge itself went through but a later step threw before notification,
                    // listeners are still told about the merge.
                    if (_isMerged && !finishedRaised)
                        MergeFinished?.Invoke(masterPatient.PatientId, duplicatePatients.Select(x => x.PatientId).ToArray());
                }
                finally
                {
                    // Unlocks only when the success path did not already unlock, which covers
                    // cancel, lock failure and exceptions.
                    if(mergePatientIds != null)
                        _businessApi.UnlockPatientIDs(mergePatientIds.Select(x => x.PatientId).ToArray());
                }
            }
        }

        /// <summary>
        /// Creates a new session for the master and then stores one action in it. The action's text
        /// lists each merged patient and its actions, saved as RTF bytes in both the public blob
        /// and the fast view.
        /// </summary>
        private void AddMergeJournalAction(MergePatient masterPatient, List<MergePatient> duplicatePatients)
        {
            #region Create journal action

            var session = new Noah4Session
            {
                CreateDate = DateTime.Now,
                PatientID = masterPatient.PatientId
            };

            object cmd = new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetPutNoah4Session,
                Data = session
            };

            // The wrapper replaces cmd with the stored session; the cast takes its ID for the
            // action below.
            _businessApi.HandleNoahDataWrapper(ref cmd);
            session = (Noah4Session)cmd;

            // A single timestamp is used for the group, create and modified dates, so all three
            // are equal.
            var actionGroup = DateTime.Now;
            var description = DefaultConfigurationData.GetResourceByName("MiscRes:mergeActionDescription");
            var patientFormat = DefaultConfigurationData.GetResourceByName("MiscRes:mergeActionPatientText");
            var noActions = DefaultConfigurationData.GetResourceByName("MiscRes:mergeActionNoActions");

            // The journal action goes into a new session created for the master patient. Its
            // SessionID comes from the session that GetPutNoah4Session returned, so the
            // session must be created first.
            var action = new Noah4Action
            {
                SessionID = session.ID,
                ModuleID = 65577,
                ActionGroup = actionGroup,
                CreateDate = actionGroup,
                DataTypeCode = 256,
                Description = description,
                LastModifiedDate = actionGroup,
                UserID = _businessApi.CurrentUser.UserID
            };

            var rtb = new BindableRichTextBox();
            var tr = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            var text = "";
            // For each duplicate, one line is written from patientFormat with the first and last
            // name. Below it come indented lines of date, action text and description for each
            // action, or a single indented no-actions line when the patient has no sessions.
            foreach (var each in duplicatePatients)
            {
                text += string.Format(patientFormat, each.FirstName, each.LastName) + Environment.NewLine;
                foreach (var session2 in each.SessionHeaders)
                {
                    foreach (var actionHeader in session2.ActionHeaders)
                    {
                        text += "     " + actionHeader.Date + " " + actionHeader.Text + ":" +
                                actionHeader.Description + Environment.NewLine;
                    }
                }
                if (each.SessionHeaders.Count == 0)
                    text += "     " + noActions + Environment.NewLine;
            }
            // The text ends with one extra blank line.
            text += Environment.NewLine;

            tr.Text = text;

            string rtff = null;
            // A fresh range over the whole document is taken after setting the text, so the save
            // covers everything now in it.
            tr = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            // Serializes the document as RTF into memory and reads the stream's buffer back as a
            // string in the system default encoding.
            using (var memstream = new System.IO.MemoryStream())
            {
                tr.Save(memstream, DataFormats.Rtf);
                rtff = System.Text.Encoding.Default.GetString(memstream.GetBuffer());
                memstream.Close();
            }

            // Converts each character to one byte, so the byte array has as many entries as the
            // string has characters.
            var fd = rtff.ToCharArray();
            var bytes = new byte[fd.Length];
            var itemp = 0;
            foreach (var c in fd)
            {
                var b = Convert.ToByte(c);
                bytes[itemp] = b;
                itemp++;
            }

            action.PublicBlob = bytes;

            // The fast view carries the same bytes tagged as FlowDocument format and takes its
            // dates from the action's create date.
            action.FastView = new FastView
            {
                Data = bytes,
                Format = FastView.DataFormat.FlowDocument,
                CreateDate = action.CreateDate,
                LastModifiedDate = action.CreateDate
            };

            // Stores the finished action with the session ID set above.
            cmd = new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.PutNoah4Action,
                Data = action
            };
            _businessApi.HandleNoahDataWrapper(ref cmd);

            #endregion
        }

        /// <summary>
        /// If several rows are marked master, the last one wins. Duplicates are the included rows
        /// that are not master. With three rows (master, included, excluded), one duplicate is
        /// returned and true results. With no master or no duplicates, the result is false.
        /// </summary>
        private bool GetMergeParameters(out MergePatient masterPatient, out List<MergePatient> duplicatePatients)
        {
            masterPatient = null;
            duplicatePatients = new List<MergePatient>();
            foreach (var each in MergePatients)
            {
                if (each.IsMaster)
                    masterPatient = each;

                if (each.IsIncluded && !each.IsMaster)
                    duplicatePatients.Add(each);
            }

            return masterPatient != null && duplicatePatients.Count > 0;
        }

        /// <summary>
        /// Also false after a successful merge, so the command stays disabled until LoadPatients
        /// clears _isMerged.
        /// </summary>
        public bool CanMerge(object obj)
        {
            MergePatient masterPatient;
            List<MergePatient> duplicatePatients;
            return GetMergeParameters(out masterPatient, out duplicatePatients) && !_isMerged;
        }

        /// <summary>
        /// Created once and only forwards to the Previous event.
        /// </summary>
        public ICommand PreviousCommand
        {
            get { return _previousCommand ?? (_previousCommand = new DelegateCommand<object>(OnPreviousCommand, false)); }
        }

        /// <summary>
        /// Visible only while Previous has a subscriber. Bindings re-read this property when
        /// MergePatients is assigned.
        /// </summary>
        public Visibility PreviousVisibility
        {
            get
            {
                if (Previous != null)
                    return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        private void OnPreviousCommand(object sender)
        {
            Previous?.Invoke();
        }

        /// <summary>
        /// Created once and only forwards to the Next event.
        /// </summary>
        public ICommand NextCommand
        {
            get { return _nextCommand ?? (_nextCommand = new DelegateCommand<object>(OnNextCommand, false)); }
        }

        /// <summary>
        /// Visible only while Next has a subscriber, using the same notification path as
        /// PreviousVisibility.
        /// </summary>
        public Visibility NextVisibility
        {
            get
            {
                if (Next != null)
                    return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        private void OnNextCommand(object sender)
        {
            Next?.Invoke();
        }

        /// <summary>
        /// Created once and only forwards to the Close event.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand<object>(OnCloseCommand, false)); }
        }

        /// <summary>
        /// Visible only while Close has a subscriber; it is refreshed together with the other
        /// visibilities when MergePatients is set.
        /// </summary>
        public Visibility CloseVisibility
        {
            get
            {
                if (Close != null)
                    return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        private void OnCloseCommand(object sender)
        {
            Close?.Invoke();
        }
    }
}
