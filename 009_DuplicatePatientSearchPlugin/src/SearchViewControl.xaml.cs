using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using CommonControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using HmsPlugin.CommonLib.Enums;
using log4net;
using NOAHConsoleLib.Common;
using NoahSystemCS_SharedLib;
using UserManager;
using MessageBox = System.Windows.MessageBox;

namespace DuplicatePatientSearchPlugin
{
    public partial class SearchViewControl : System.Windows.Controls.UserControl, IPlugin
    {
        /// This plugin has re-use a lot of the functionality found in the Duplicate PatientSearchPlugin.
        #region Private Variables ...

        private INOAHConsoleObject _NOAHConsoleObject;

        private BusinessAPI _businessApi;

        private ILog _log;

        /// <summary>
        /// Static, so the selection is shared by every instance of this control and survives the
        /// control being unloaded and reloaded.
        /// </summary>
        private static List<int> _selectedDuplicateIds = new List<int>();

        /// <summary>
        /// Static and assigned only in ShowMergeControl, so the search list reads from the view
        /// model of the last merge window opened.
        /// </summary>
        private static MergeControlViewModel mergeControlViewModel;

        /// <summary>
        /// The row the merge window is showing; MoveToNext and MoveToPrevious step from it through
        /// the list order.
        /// </summary>
        private int _currentDuplicateId;

        private MergeWindow mergeWindow;

        // Determines if the search button has already been pushed, used to change the user's view
        // when they come back to the list
        private bool _SearchDone = false;

        // This window reference is used to close the plugin by a plugin button
        private System.Windows.Window _CallingWindow = null;
        public System.Windows.Window CallingWindow
        {
            get
            {
                return _CallingWindow;
            }
            set
            {
                _CallingWindow = value;
            }
        }
        /// <summary>
        /// Reuses the shared console instance when there is one and creates a new one only if there
        /// is not; on a failed connection it shows a message and returns null.
        /// </summary>
        private BusinessAPI InitBusinessApi()
        {
            BusinessAPI bApi = CommonUtil.CommonBusinessApi.GetInstance() as BusinessAPI;

            if (bApi == null)
            {
                try
                {
                    bApi = new BusinessAPI();
                }
                catch (Exception)
                {
                    ShowMsg("ErrorDatabaseConnection");
                }
            }
            if (bApi != null)
            {
                // Set on both the shared and the new instance so every call made from here is
                // marked as coming from a plug-in.
                bApi.IsCalledByPlugIn = true;
            }
            return bApi;
        }

        private void UnInitBusinessApi()
        {
            // Only drops this control's reference; the shared instance it may have come from is
            // left alone.
            _businessApi = null;
        }

        #endregion

        #region Public Methods ...

        public SearchViewControl()
        {
            InitializeComponent();  // noah code
        }

        /// <summary>
        /// Event during opening of the plugin-window.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Logging is set up before anything else so that later steps can write to the log.
            InitLog();
            _businessApi = InitBusinessApi();
            // Assumes the console has already set NOAHConsoleObject before the control loads; if
            // it has not, this line throws.
            _NOAHConsoleObject.SetStatusBarText(GetText("UserInfoSearchDuplicatePatien"));

            // Set the user's view depending on the role they belong to and also if they came back from viewing the list
            int UserRole = CheckUserRole();
            switch (UserRole)
            {
                // MSP2-12350 By default the full list should be shown everyone else and it does not matter what role they are
                default:
                    // Reruns the search only when the user comes back to a list that was already
                    // searched, so the view matches what they last saw; a first visit waits for
                    // the Search button.
                    if (_SearchDone == true)
                    {
                        StartSearchForDuplicatePatients();
                    }
                    break;
            }            
        }

        /// <summary>
        /// Event during closure of the plugin-window.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnInitBusinessApi();
        }

        private int CheckUserRole()
        {
            int retRole = 0;
            // Returns 0 when there is no user. vGroup must hold an integer string, otherwise
            // Convert.ToInt32 throws a FormatException.
            UserBaseData userBaseData = _NOAHConsoleObject.GetUser();

            if (userBaseData != null)
            {
                int nUserId = userBaseData.nUserId;
                string nUserRole = userBaseData.vGroup;
                retRole = Convert.ToInt32(nUserRole);
            }
            return retRole;
        }

        #region Implement IPlugin interface

        public string Caption => GetText("Caption");
        public System.Drawing.Icon CaptionIcon => Properties.Resources.Icon_Search_128;
        public int Group => 100;
        public string GroupCaption => GetText("GroupCaption");
        public bool HasTrayMenu => true;
        public INOAHConsoleObject NOAHConsoleObject
        {
            get { return _NOAHConsoleObject; }
            set { _NOAHConsoleObject = value; }
        }

        public PluginType Plugin
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return default(PluginType); }
        }
        public int SubIndex => 0;
        public List<SubItem> SubItems => null;

        public void ActivateSubItem(Guid guid) { }

        public void AddTrayMenu(System.Windows.Forms.MenuItem itm) { }

        public bool CanClose()
        {
            // Closes any open merge window along with the plug-in, and the close is never refused.
            mergeWindow?.Close();
            return true;
        }

        public bool Initialize()
        {
            // Resets the flag so that a freshly initialised plug-in does not search again
            // automatically on load.
            _SearchDone = false;
            return true;
        }

        public object SendMessage(PluginMsg Msg) => null;

        #endregion
        #endregion

        #region Private Methods ...


        private void InitLog()
        {
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                _log = LogManager.GetLogger(typeof(SearchViewControl));
                _log.Info("   DuplicatePatientSearch Log Started   ");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs database commands one at a time on this instance. A null result and an exception
        /// both show the same message and return null, so callers only need to check for null.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            lock (this)
            {
                try
                {
                    var res = _businessApi.DatabaseCommandHandler(cmd);
                    if (res != null)
                    {
                        return res;
                    }
                    else
                    {
                        ShowMsg("ErrorDatabaseSearch");
                    }
                }
                catch (Exception)
                {
                    ShowMsg("ErrorDatabaseSearch");
                }
            }
            return null;
        }

        private void buttonSearch_Click(object sender, RoutedEventArgs e)
        {
            StartSearchForDuplicatePatients();
        }

        /// <summary>
        /// Automatically Search the Database for some people we already know about.
        /// </summary>
        private void StartSearchForDuplicatePatients()
        {
            CommandSearchDuplicatePatients cmd = new CommandSearchDuplicatePatients();
            int whatToReturn = 0;

            // When Search button pressed, name needs to not show. When clicking on a record, name needs to show
            // MSP2-13027 MatchScore needs to be selected as a criteria here
            cmd.SelectPart = new int[] { (int)enumDuplicatePatientsSearchSelectPart.Name, (int)enumDuplicatePatientsSearchSelectPart.MatchScore };

            // Fill Cmd class with name search criteria
            cmd.NameHandling = 1; // DoubleMetaphone with Levenshtein
            // The name is required as a criterion for this search.
            cmd.NameMandatory = true; // e.g. In some situations may want to ignore name during search

            // We can turn off different sources easily from this method
            cmd.PatientSource[(int)PatientSource.PAS_SWAN_NECS] = true;
            cmd.PatientSource[(int)PatientSource.PAS_SWAN_RWNOAH] = false;
            cmd.PatientSource[(int)PatientSource.PAS_SWAN_RWNHS] = false;

            cmd.Currentpage = 1;
            // Only the first page of results is asked for, with up to 5000 rows.
            cmd.Pagecount = 5000;
            // Added this for 12003
            cmd.IncludeVerificationStatus = (int)enumbool.Yes;

            // Send the request to Noah Core (via the local business API)
            var dbCmd = DatabaseCommandHandler(cmd);
            // The error message has already been shown inside DatabaseCommandHandler, so this just
            // stops here.
            if (dbCmd == null)
            {
                return;
            }
            
            whatToReturn = ((CommandResultSearchDuplicatePatients)dbCmd).Count;
            // Shows the returned count on every search, including when it is 0.
            _NOAHConsoleObject.ShowMessageBox(GetText(HmsPlugin.CommonLib.Enums.ErrorCodes.ErrorMsgErrorReturnList.ToString()) + GetText(whatToReturn.ToString()).Trim(), HmsPlugin.CommonLib.Enums.ErrorCodes.ErrorMsgErrorReturnList.ToString(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            // If we get data back, inform the user
            if (((CommandResultSearchDuplicatePatients)dbCmd).vAll?.Count > 0)
            {
                SearchForDuplicatePatientsFoundSome(true);
            }
            else
            {
                SearchForDuplicatePatientsFoundSome(false);
            }


            // Marked done even when nothing was found, so the next load searches again.
            _SearchDone = true;
            TextBlockCompareHeader.Text = GetText("Header");
        }

        /// <summary>
        ///     Update our UI after a database search.
        /// </summary>
        /// <param name="duplicatesFound">True if some duplicates were found, False if none</param>
        private void SearchForDuplicatePatientsFoundSome(bool duplicatesFound)
        {
            if (duplicatesFound)
            {
                BorderEmptyList.Visibility = Visibility.Hidden;
                UpdateGroupedDuplicatePatients();
            }
            else
            {
                ShowMsg("NoDuplicatesFound");
                // The grouped path clears the list itself; the empty path needs this line to
                // remove rows from an earlier search.
                ListView1.Items.Clear(); // In case previously found some, pressed search again, found none
            }
        }

        /// <summary>
        /// An updated version of the UpdateDuplicatePatients, which at its core does the same thing as 'GroupedDuplicatePatients'.
        /// In this method we form DuplicatePatients for the ListView by Grouping patients together by matchScore.
        /// </summary>
        private void UpdateGroupedDuplicatePatients()
        {
            // Clears right away, but the rows are added later through a queued dispatcher call, so
            // the list is briefly empty.
            ListView1.Items.Clear(); // Ensure items are clear before update

            // If we update ListView Datasource outside of UI Thread it throws exception.
            Dispatcher.InvokeAsync(() =>
            {
                // Score bands are concatenated from highest to lowest to give the ranked order.
                // The bands cover 0 to 100 with no gap, and each score falls in exactly one band,
                // for example 93 only in 93-93 and 70 only in 65-74.
                var allPatients = new List<DuplicatePatient>()
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(95, 100))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(94,  94))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(93,  93))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(90,  92))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(85,  89))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(75,  84))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(65,  74))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(50,  64))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(40,  49))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(30,  39))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore(20,  29))
                    .Concat(mergeControlViewModel.GetPatientsByMatchScore( 0,  19));

                foreach (DuplicatePatient dp in allPatients)
                {
                    ListView1.Items.Add(dp);
                }
            });
        }

        /// <summary>
        /// Creates a new 'DuplicatePatient' from a 'Patient', such that their data can be shown in the ListView
        /// </summary>
        /// <param name="patient">Patient data to create new</param>
        /// <returns>A new 'DuplicatePatient' from a given 'Patient'</returns>
        private DuplicatePatient NewDuplicatePatient(DuplicatePatient patient)
        {

            // A 'new' patient, more like a new row in the ListView
            DuplicatePatient dpNew = new DuplicatePatient
            {
                // Ids will be different, but only the id of the patient being searched for (as defined in selectedduplicateids) will be displayed
                PatientID = patient.PatientID,
                // We don't currently reflect master status in the Duplicate patient list.
                PatientIDFull = patient.PatientID.ToString(),
                Surname = patient.Surname,
                Dob = patient.Dob == null ? DateTime.Now : (DateTime)patient.Dob,
                Sex = patient.Sex == null ? 0 : (int)patient.Sex,
                Source = patient.Source,
                LocalRecordNumber = patient.LocalRecordNumber == null ? string.Empty : patient.LocalRecordNumber,
                NhsNumber = patient.NhsNumber == null ? string.Empty : patient.NhsNumber,
                MatchScore = patient.MatchScore == null ? 0 : (int)patient.MatchScore
            };

            return dpNew;
        }
        
        /// <summary>
        /// Updates my replicated patients variable with updated duplicate patients ready for the UI
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="patient"></param>
        private DuplicatePatient UpdateDuplicatePatientGroup(DuplicatePatient dp, DuplicatePatient patient)
        {
            // A current grouped Duplicate Patient
            if (dp.MatchScore >= 75)
            {
                dp.PatientMatches += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            else if (dp.MatchScore >= 65 && dp.MatchScore <= 74)
            {
                dp.PatientMatches2 += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            else if (dp.MatchScore >= 50 && dp.MatchScore <= 64)
            {
                dp.PatientMatches3 += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            else if (dp.MatchScore >= 40 && dp.MatchScore <= 49)
            {
                dp.PatientMatches4 += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            else if (dp.MatchScore >= 30 && dp.MatchScore <= 39)
            {
                dp.PatientMatches5 += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            else if (dp.MatchScore >= 20 && dp.MatchScore <= 29)
            {
                dp.PatientMatches6 += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            else if (dp.MatchScore >= 0 && dp.MatchScore <= 24)
            {
                dp.PatientMatches7 += ", " + patient.PatientID.ToString() + " (" + patient.PatientType.ToString() + ") ";
            }
            return dp;
        }
        
        /// <summary>
        ///     Apply to ListView updates originating from non-UI Thread.
        /// </summary>
        private void UpdateDuplicatePatients()
        {
            ListView1.Items.Clear(); // Ensure items are clear before update

            // If we update ListView Datasource outside of UI Thread it throws exception.
            Dispatcher.InvokeAsync(() =>
            {
                // We do not apply the filter we apply for the master patients
                var allPatients = mergeControlViewModel.GetPatientsByMatchScore(95, 100);

                foreach (DuplicatePatient dp in allPatients)
                {
                    ListView1.Items.Add(dp);
                }
            });
        }

        /// <summary>
        /// Gets subset of data from the duplicate patient object. Called from OnSelectionChanged.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>duplicate patient data of the given parameter duplicate patient id</returns>
        private DuplicatePatient GetDuplicatePatientData(int id)
        {
            // Returns null when no duplicate has this id.
            return (DuplicatePatient)mergeControlViewModel.AllDuplicatePatients.FirstOrDefault(x => x.DuplicatePatientId == id);
        }

        private string GetText(string ResID)
        {
            return _NOAHConsoleObject.Localizer.GetIn("iDuplicatePatientSearch", ResID);
        }

        private void ShowMsg(string ResID, System.Windows.MessageBoxButton MsgBut = System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage MsgImage = System.Windows.MessageBoxImage.Asterisk)
        {
            _NOAHConsoleObject.ShowMessageBox(GetText(ResID), GetText("Caption"), MsgBut, MsgImage);
        }

        /// <summary>
        /// Returns the sorted selection with currentDuplicateId first and never repeated. For
        /// example, selection {7, 3} with current 5 gives [5, 3, 7], and with current 7 gives [7,
        /// 3]. With the default of -1, -1 is put first.
        /// </summary>
        private List<int> IdsToMerge(int currentDuplicateId = -1)
        {
            // Sort the selected patients and put the currentDuplicateId on top for display purposes.
            List<int> selectedPatients = _selectedDuplicateIds.OrderBy(x => x).ToList();

            // Include the patient we are matching.
            // For some reason we already add this in another place ('mergeControlViewModel.DuplicatePatientIds'),
            // so we just need to ensure it is not included in the duplicatePatientIds ('mergeControlViewModel.MasterPatientId').
            if (!selectedPatients.Contains(currentDuplicateId)) // Always include the parent duplicatepatient
            {
                selectedPatients.Add(currentDuplicateId);
            }

            // Ensure the currentDuplicateId is at the top
            if (selectedPatients.IndexOf(currentDuplicateId) != 0)
            {
                selectedPatients.Remove(currentDuplicateId);
                selectedPatients.Insert(0, currentDuplicateId);
            }

            return selectedPatients;
        }

        private void ShowMergeControl(List<int> MergeIds)
        {
            // Each call makes a new window and a new view model and replaces the references to the
            // previous ones.
            mergeWindow = new MergeWindow {Title = "Duplicate Patient"};

            // The first id is taken out as the master and the rest become the duplicates. This
            // removes it from the caller's list.
            int newId = MergeIds[0];
            MergeIds.RemoveAt(0);

            mergeControlViewModel = new MergeControlViewModel(
                _NOAHConsoleObject,
                DatabaseCommandHandler,
                SetNoahConsoleStatusBarText,
                mergeWindow.Close,
                newId,
                MergeIds.ToArray(),
                MergeControlViewModelOnClose);

            mergeControlViewModel.OnMergeFinished += MergeControlViewModelOnMergeFinished; // Update listview
            mergeControlViewModel.OnNext += MergeControlViewModelOnNext;
            mergeControlViewModel.OnPrevious += MergeControlViewModelOnPrevious;
            mergeWindow.DataContext = mergeControlViewModel;

            mergeWindow.PreviousControlButton.Visibility = Visibility.Visible;
            mergeWindow.NextControlButton.Visibility = Visibility.Visible;
            mergeWindow.btnClose.Visibility = Visibility.Visible;
            mergeWindow.btnCloseControl.Visibility = Visibility.Collapsed;

            BindingOperations.SetBinding(mergeWindow.progressMain, ProgressBar.ValueProperty, new Binding("Progress"));
            BindingOperations.SetBinding(mergeWindow.masterPatientLabel, ContentControl.ContentProperty,
                new Binding("Patient.CombinedIdentity") { StringFormat = "Master Patient: {0}" });
            BindingOperations.SetBinding(mergeWindow.masterPatientInformationLabel, ContentControl.ContentProperty,
                new Binding("Patient.UserPatientInformation"));
            BindingOperations.SetBinding(mergeWindow.masterPatientBorder, Border.BorderThicknessProperty, new Binding("Patient.BorderThickness"));

            // Love me some WPF!
            // First count how many rows have been used in the parent grid (December 3, 2019)
            var count = mergeWindow.MergeTableGrid.RowDefinitions.Count(r => r.Height.Value != 0.0);

            MergeWindow.CreateGridColumns(mergeWindow.MergeTableGrid, mergeControlViewModel);
            MergeWindow.CreateStackPanel(0, ref count, mergeWindow);
            MergeWindow.CreatePatientNameHeadingSet(0, ref count, mergeWindow);
            MergeWindow.CreatePatientNameHeadingSet(1, ref count, mergeWindow);
            MergeWindow.PopulatePatientNames(mergeControlViewModel, ref count, mergeWindow);
            MergeWindow.PopulateTable("+X", ref count, mergeControlViewModel.MergeColumns.Count, mergeWindow);
            MergeWindow.PopulateTable("+", ref count, mergeControlViewModel.MergeColumns.Count, mergeWindow);
            MergeWindow.PopulateTable("-", ref count, mergeControlViewModel.MergeColumns.Count, mergeWindow);
            MergeWindow.PopulateTable("-X", ref count, mergeControlViewModel.MergeColumns.Count, mergeWindow);
            MergeWindow.PopulatePatientToMergeRadioButtons( mergeControlViewModel, mergeWindow);

            mergeWindow.Show();
        }


        private void MergeControlViewModelOnMergeFinished(int masterPatientId, int[] duplicatePatientIds)
        {
            // Uses the view model's own current and duplicate ids instead of the event arguments.
            RemoveDuplicatePatients(mergeControlViewModel.CurrentDuplicateId, mergeControlViewModel.DuplicatePatientIds);
        }
        
        private void RemoveDuplicatePatients(int currentDuplicateId, List<int> idsMerged)
        {
            for (int i = 0; i < ListView1.Items.Count; i++)
            {
                if (((DuplicatePatient)ListView1.Items[i]).DuplicatePatientId == currentDuplicateId)
                {
                    var removedPatients = new List<int>{((DuplicatePatient)ListView1.Items[i]).DuplicatePatientId};
                    removedPatients.AddRange(idsMerged);

                    // show only masterPatient
                    ((DuplicatePatient)ListView1.Items[i]).PatientID = mergeControlViewModel.MasterPatientId;
                    ((DuplicatePatient)ListView1.Items[i]).PatientIDFull = mergeControlViewModel.MasterPatientId.ToString();
                    ((DuplicatePatient)ListView1.Items[i]).PatientMatches = "";

                    // Remove these patients from our list of duplicates
                    for (int j = ListView1.Items.Count-1; j >= 0; j--)
                    {
                        var duplicatePatient = ((DuplicatePatient) ListView1.Items[j]);
                        var patient = duplicatePatient.PatientID;
                        if (removedPatients.Contains(patient))
                        {
                            if(patient != currentDuplicateId)
                                ListView1.Items.RemoveAt(j);
                            MessageBox.Show($"{patient} removed");
                        }
                    }

                    // Added this to reflect the new data in the UI
                    ListView1.Items.Refresh();

                    MessageBox.Show(GetText(ErrorCodes.ErrorMsgSaveCompletedSucccessfully.ToString()), GetText(ErrorCodes.ErrorMsgSaveCompletedSucccessfully.ToString()), MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    // Goes on to the first merged id. If idsMerged is empty this throws.
                    var nextPatient = idsMerged[0];
                    mergeControlViewModel.ChangePatient(nextPatient, mergeControlViewModel.GetDuplicatesPatientIds(nextPatient));
                }
            }
        }

        private void MergeControlViewModelOnNext()
        {
            MoveToNext();
        }

        /// <summary>
        /// removeId lets a caller step from another row; -1 means step from _currentDuplicateId.
        /// Returns false when that row is not in the list.
        /// </summary>
        private bool MoveToNext(int removeId = -1)
        {


            for (int i = 0; i < ListView1.Items.Count; i++)
            {
                var currentItem = ((DuplicatePatient) ListView1.Items[i]).DuplicatePatientId;
                if (currentItem == (removeId == -1 ? _currentDuplicateId : removeId))
                {
                    try
                    {
                        // Display the next patient in line
                        _currentDuplicateId = ((DuplicatePatient)ListView1.Items[i+1]).DuplicatePatientId;
                        ListView1.UnselectAll();
                        _selectedDuplicateIds.Clear();
                        ListView1.SelectedItem = ListView1.Items[i+1];
                        _selectedDuplicateIds.Add(_currentDuplicateId);
                        _NOAHConsoleObject.SetStatusBarText(@"CurrentDuplicatePatientId: " + _currentDuplicateId);
                        mergeControlViewModel.PassNextOrPrevious(currentItem);
                        mergeControlViewModel.ChangePatient(_currentDuplicateId, mergeControlViewModel.GetDuplicatesPatientIds(_currentDuplicateId));
                    }
                    catch (Exception)
                    {
                        // At the end of the list?  Then just pick another one
                        ListView1.UnselectAll();
                        _selectedDuplicateIds.Clear();
                        ListView1.SelectedItem = ListView1.Items[0];
                        _currentDuplicateId = ((DuplicatePatient) ListView1.Items[0]).DuplicatePatientId;
                        _selectedDuplicateIds.Add(_currentDuplicateId);
                        _NOAHConsoleObject.SetStatusBarText(@"CurrentDuplicatePatientId: " + _currentDuplicateId);
                        mergeControlViewModel.PassNextOrPrevious(currentItem);
                        mergeControlViewModel.ChangePatient(_currentDuplicateId, mergeControlViewModel.GetDuplicatesPatientIds(_currentDuplicateId));
                    }

                    return true;
                }
            }
            return false;
        }

        private void MergeControlViewModelOnPrevious()
        {
            MoveToPrevious();
        }

        private void MoveToPrevious()
        {
            for (int i = 0; i < ListView1.Items.Count; i++)
            {
                var currentItem = ((DuplicatePatient) ListView1.Items[i]).DuplicatePatientId;
                if (currentItem == _currentDuplicateId)
                {
                    try
                    {
                        // On the first row, Items[i-1] throws and the catch wraps around to the
                        // last row.
                        _currentDuplicateId = ((DuplicatePatient)ListView1.Items[i - 1]).DuplicatePatientId;
                        ListView1.UnselectAll();
                        _selectedDuplicateIds.Clear();
                        ListView1.SelectedItem = ListView1.Items[i - 1];
                        _selectedDuplicateIds.Add(_currentDuplicateId);
                        _NOAHConsoleObject.SetStatusBarText(@"CurrentDuplicatePatientId: " + _currentDuplicateId);
                        mergeControlViewModel.PassNextOrPrevious(currentItem);
                        mergeControlViewModel.ChangePatient(_currentDuplicateId, mergeControlViewModel.GetDuplicatesPatientIds(_currentDuplicateId));
                    }
                    catch (Exception)
                    {
                        // At the start of the list?  Then just pick the last one
                        ListView1.UnselectAll();
                        _selectedDuplicateIds.Clear();
                        ListView1.SelectedItem = ListView1.Items[ListView1.Items.Count - 1];
                        _currentDuplicateId = ((DuplicatePatient)ListView1.Items[ListView1.Items.Count - 1]).DuplicatePatientId;
                        _selectedDuplicateIds.Add(_currentDuplicateId);
                        _NOAHConsoleObject.SetStatusBarText(@"CurrentDuplicatePatientId: " + _currentDuplicateId);
                        mergeControlViewModel.PassNextOrPrevious(currentItem);
                        mergeControlViewModel.ChangePatient(_currentDuplicateId, mergeControlViewModel.GetDuplicatesPatientIds(_currentDuplicateId));
                    }

                    break;
                }
            }
        }

        private void MergeControlViewModelOnClose()
        {
            if (mergeWindow.IsVisible)
            {
                mergeWindow.Close();
            }
            // Refresh redraws the rows, so changes made to the items during the merge show up.
            ListView1.Items.Refresh();
        }

        private void CompareButton_OnClick(object sender, RoutedEventArgs e)
        {
            List<int> MergeIds = new List<int>();

            // get the ID of the patient in the button we've just clicked
            int id = ((DuplicatePatient)((System.Windows.Controls.Button)e.Source).DataContext).DuplicatePatientId;

            // We rearrange the duplicates, by placing the current duplicate, the one clicked on a row, as the master Id, if multiple selections were made.
            MergeIds = IdsToMerge(id);

            // IdsToMerge always adds the clicked id, so the list is never empty here.
            if (MergeIds.Count == 0)
            {
                ShowMsg("NoPatientSelected");
            }
            else
            {
                // SHOW NEW SCREEN
                ShowMergeControl(MergeIds);
            }
        }

        #endregion
    }
}
