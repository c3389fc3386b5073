using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using CommonControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using BusinessSystemExternalControlsLibrary.Controls;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NOAHConsoleLib.Common;
using NoahSystemCS_SharedLib;
using UserManager;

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
        /// Static and assigned only in ShowMergeControl: the view model of the last merge window
        /// opened, which Next, Previous and a finished merge load the next patients into.
        /// </summary>
        private static MergeControlViewModel mergeControlViewModel;

        /// <summary>
        /// The group the merge window is showing; MoveToNext and MoveToPrevious step from it through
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
        /// Connects a new instance to the NOAH client as a console plug-in; on a failed connection
        /// it shows a message and returns null.
        /// </summary>
        private BusinessAPI InitBusinessApi()
        {
            BusinessAPI bApi = null;

            try
            {
                bApi = new BusinessAPI();
                bApi.Initialize(null, NoahAppType.NoahConsoleOptional);
                // Set language
                Text.SetLanguage(bApi.LanguageID);
            }
            catch (Exception)
            {
                bApi = null;
                ShowMsg("ErrorDatabaseConnection");
            }
            return bApi;
        }

        private void UnInitBusinessApi()
        {
            // Closes this control's connection; called on unload.
            _businessApi?.Dispose();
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
            SetNoahConsoleStatusBarText(GetText("UserInfoSearchDuplicatePatien"));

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
            // The merge window works over this control's connection, so it goes with it.
            mergeWindow?.Close();
            UnInitBusinessApi();
        }

        private int CheckUserRole()
        {
            int retRole = 0;
            // Returns 0 when there is no user (or no connection). The user manager reads the level
            // of the user the client has logged in.
            UserRole userRole;

            if (_businessApi != null && new UserManager.UserManager(_businessApi, _log).SetCurrentUserUM(out userRole))
            {
                retRole = (int)userRole.RoleID;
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
            get { return PluginType.DuplicatePatientSearchPlugin; }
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
                    var res = cmd;
                    _businessApi.HandleNoahDataWrapper(ref res);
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
        /// Searches the database for patients that match each other, showing the progress window
        /// while the search runs.
        /// </summary>
        private void StartSearchForDuplicatePatients()
        {
            // The connection failed; the message has already been shown.
            if (_businessApi == null)
            {
                return;
            }

            // Results of an earlier search are dropped before the new one fills the lists.
            SearchControlData._searchDatas.Clear();
            SearchControlData._patientsData.Clear();

            ProgressBarControlViewModel progress = new ProgressBarControlViewModel(_businessApi, _log);
            ProgressBarWindow progressWindow = new ProgressBarWindow { DataContext = progress, Title = GetText("Caption"), Owner = Window.GetWindow(this) };
            progress.StartProgress(progressWindow);
            // The search closes the window when it ends.
            progressWindow.ShowDialog();

            // The error message has already been shown by the progress window, so this just
            // stops here.
            if (!progress.GetDataSuccess)
            {
                return;
            }

            SearchControlData.GroupDuplicatePatients();
            // If we get data back, inform the user
            if (SearchControlData._groupedDuplicatePatients.Count > 0)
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
                // The progress window has told the user that none were found.
                BorderEmptyList.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The ListView shows the grouped duplicate patients, one row per patient, the rows of a
        /// group together.
        /// </summary>
        private void UpdateGroupedDuplicatePatients()
        {
            // The list follows the collection, which takes its changes on the UI thread.
            ListView1.ItemsSource = SearchControlData._groupedDuplicatePatients;
        }

        private string GetText(string ResID)
        {
            return Text.Get("DuplicatePatientSearchRes:" + ResID);
        }

        private void ShowMsg(string ResID, System.Windows.MessageBoxButton MsgBut = System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage MsgImage = System.Windows.MessageBoxImage.Asterisk)
        {
            CustomMessageBox.Show(GetText(ResID), GetText("Caption"), MsgBut, MsgImage);
        }

        /// <summary>
        /// The console's status bar shows its text in its first item.
        /// </summary>
        private void SetNoahConsoleStatusBarText(string text)
        {
            ((ContentControl)_NOAHConsoleObject.StatusBar.Items[0]).Content = text;
        }

        private void ShowMergeControl(List<int> MergeIds)
        {
            // Each call makes a new window and a new view model and replaces the references to the
            // previous ones.
            mergeWindow = new MergeWindow {Title = "Duplicate Patient", Owner = Window.GetWindow(this)};

            try
            {
                mergeControlViewModel = new MergeControlViewModel(_businessApi, MergeIds);
            }
            catch (Exception)
            {
                ShowMsg("ErrorDatabaseSearch");
                return;
            }

            // The merge control shows the Merge, Next, Previous and Close buttons for the events
            // that have handlers.
            mergeControlViewModel.MergeFinished += MergeControlViewModelOnMergeFinished; // Update listview
            mergeControlViewModel.Next += MergeControlViewModelOnNext;
            mergeControlViewModel.Previous += MergeControlViewModelOnPrevious;
            mergeControlViewModel.Close += MergeControlViewModelOnClose;
            mergeWindow.DataContext = mergeControlViewModel;

            mergeWindow.Show();
        }


        private void MergeControlViewModelOnMergeFinished(int masterPatientId, int[] duplicatePatientIds)
        {
            RemoveDuplicatePatients(_currentDuplicateId, duplicatePatientIds.ToList());
        }
        
        private void RemoveDuplicatePatients(int currentDuplicateId, List<int> idsMerged)
        {
            // Remove these patients from our list of duplicates
            SearchControlData.RemoveMergedPatients(idsMerged);

            if (SearchControlData._groupedDuplicatePatients.Count == 0)
            {
                BorderEmptyList.Visibility = Visibility.Visible;
                mergeWindow.Close();
                return;
            }

            // Goes on with what is left of the group, or with the next group when it is gone.
            if (!SearchControlData._groupedDuplicatePatients.Any(x => x.DuplicateId == currentDuplicateId))
            {
                _currentDuplicateId = SearchControlData.NextDuplicateId(currentDuplicateId, true);
            }
            ShowDuplicateGroup();
        }

        private void MergeControlViewModelOnNext()
        {
            MoveToNext();
        }

        /// <summary>
        /// Steps to the next group, after the last one back to the first.
        /// </summary>
        private void MoveToNext()
        {
            _currentDuplicateId = SearchControlData.NextDuplicateId(_currentDuplicateId, true);
            ShowDuplicateGroup();
        }

        private void MergeControlViewModelOnPrevious()
        {
            MoveToPrevious();
        }

        /// <summary>
        /// Steps to the previous group, before the first one to the last.
        /// </summary>
        private void MoveToPrevious()
        {
            _currentDuplicateId = SearchControlData.NextDuplicateId(_currentDuplicateId, false);
            ShowDuplicateGroup();
        }

        /// <summary>
        /// Selects the first row of the current group and shows its patients in the merge window.
        /// </summary>
        private void ShowDuplicateGroup()
        {
            DuplicatePatient first = SearchControlData._groupedDuplicatePatients.First(x => x.DuplicateId == _currentDuplicateId);
            ListView1.SelectedItem = first;
            SetNoahConsoleStatusBarText(@"CurrentDuplicatePatientId: " + _currentDuplicateId);
            try
            {
                mergeControlViewModel.LoadPatients(SearchControlData.IdsToMerge(_currentDuplicateId, first.ID));
            }
            catch (Exception)
            {
                ShowMsg("ErrorDatabaseSearch");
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

            // get the row of the button we've just clicked
            DuplicatePatient row = (DuplicatePatient)((System.Windows.Controls.Button)e.Source).DataContext;
            _currentDuplicateId = row.DuplicateId;

            // The selected patients of the row's group, the one clicked on first.
            MergeIds = SearchControlData.IdsToMerge(row.DuplicateId, row.ID);

            // A comparison needs a second patient besides the one clicked on.
            if (MergeIds.Count < 2)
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
