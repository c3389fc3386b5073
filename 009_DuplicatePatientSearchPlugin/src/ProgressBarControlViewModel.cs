/*
 * Runs the duplicate-patient search on a background thread behind a progress window and reports
 * its state through bindable properties. StartProgress keeps the window and starts a thread that
 * asks the server for match groups, which land in SearchControlData._searchDatas. It then collects
 * those groups' unique patient ids and appends those patients' data to
 * SearchControlData._patientsData. Nothing is returned: the results stay in the shared static
 * lists. StartProgress must run before UpdateProgressBar or the error messages, as both reach the
 * UI through the window it stores. On every exit the thread's finally block sets GetDataSuccess,
 * marks the job finished and closes the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using CommonControlsLibrary;
using NoahSystemCS_SharedLib;
using Privevex.Noah.InternalComponents;
using UserManager;
using System.Windows.Threading;
using System.Security;

namespace DuplicatePatientSearchPlugin
{
    public class ProgressBarControlViewModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// Passed to SearchControlData for both server commands; set once in the constructor.
        /// </summary>
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        private log4net.ILog _log;
        /// <summary>
        /// Null until StartProgress; UpdateProgressBar does nothing while it is null, and both
        /// ShowErrorMsg overloads read its Title.
        /// </summary>
        private ProgressBarWindow _window = null;
        private bool _isOkButtonEnabled;
        private double _progressBarValue;
        private string _progressBarHeader;
        private string _progressBarDesc;
        private bool _isWaiting;
        private int _status = 0;
        /// <summary>
        /// Set by the one-argument ShowErrorMsg so that only the first such message is shown; the
        /// format overload does not read it.
        /// </summary>
        private bool _firstErrorShown;
        private ICommand _okButtonCommand;
        /// <summary>
        /// When set, SearchForDuplicatePatientsCommand skips the server call, returns null and
        /// clears it; StartProgress also checks it after fetching patient data.
        /// </summary>
        private bool _stop;
        private bool _getDataSuccess;
        /// <summary>
        /// Gates the OK command and UpdateProgressBar; the thread's last step sets it true just
        /// before closing the window.
        /// </summary>
        private bool _isFinished;
        #endregion

        #region Public Properties

        #region ProgressBarHeader
        public string ProgressBarHeader
        {
            get { return _progressBarHeader; }
            set
            {
                _progressBarHeader = value;
                OnPropertyChanged("ProgressBarHeader");
            }
        }
        #endregion

        #region ProgressBarValue
        public double ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }
        #endregion

        #region ProgressBarDesc
        public string ProgressBarDesc
        {
            get { return _progressBarDesc; }
            set
            {
                _progressBarDesc = value;
                OnPropertyChanged("ProgressBarDesc");
            }
        }
        #endregion

        #region IsOkButtonEnabled
        public bool IsOkButtonEnabled
        {
            get
            {
                return _isOkButtonEnabled;
            }
            set
            {
                _isOkButtonEnabled = value;
                OnPropertyChanged("IsOkButtonEnabled");
            }
        }
        #endregion

        #region ProgressStatus
        public int Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        #endregion

        #region IsWaiting
        public bool IsWaiting
        {
            get
            {
                return _isWaiting;
            }
            set
            {
                _isWaiting = value;
                OnPropertyChanged("IsWaiting");
            }
        }
        #endregion

        #region GetDataSuccess
        public bool GetDataSuccess
        {
            get
            {
                return _getDataSuccess;
            }
            set
            {
                _getDataSuccess = value;
                OnPropertyChanged("GetDataSuccess");
            }
        }
        #endregion

        #region IsFinished
        public bool IsFinished
        {
            get
            {
                return _isFinished;
            }
            set
            {
                _isFinished = value;
                OnPropertyChanged("IsFinished");
            }
        }
        #endregion

        #region OkButtonCommand
        public System.Windows.Input.ICommand OkButtonCommand
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                if (_okButtonCommand == null)
                    _okButtonCommand = new RelayCommand(param => this.OnOkCommand(param));

                return _okButtonCommand;
            }
        }
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the dependencies; no work starts until StartProgress.
        /// </summary>
        public ProgressBarControlViewModel(Privevex.Noah.BusinessAPI.BusinessAPI businessApi, log4net.ILog log)
        {
            this._businessApi = businessApi;
            this._log = log;
        }

        #endregion

        #region Event Handlers

        private void OnOkCommand(object obj)
        {
            // Before the search has finished the button does nothing, so the window cannot be
            // closed mid-search this way.
            if (_isFinished)
                _window.Close();
        }

        private void OnCloseWindowCommand(object obj)
        {
            if (_isFinished)
                _window.Close();
        }

        #endregion

        #region Public Methods

        #region UpdateProgressBar
        public void UpdateProgressBar(string message, double counter)
        {
            if (_window != null && !_isFinished)
            {
                // Runs on the window's dispatcher, so the search thread can call it. counter is
                // added, not assigned: from 0, three calls with 1 leave the bar at 3.
                _window.Dispatcher.Invoke(delegate ()
                {
                    ProgressBarDesc = message;
                    ProgressBarValue += counter;
                });
            }
        }
        #endregion

        #region StartProgress
        /// <summary>
        /// Returns as soon as the thread is started; the first header is set on the calling thread.
        /// </summary>
        public void StartProgress(ProgressBarWindow window)
        {
            _window = window;
            ProgressBarHeader = "Search started...";
            var searchthread = new Thread(delegate ()
            {

                // Stays true unless the search call fails; finally copies it into GetDataSuccess,
                // so "no duplicates" and a stop both report success.
                bool suc = true;

                try
                {
                    // The thread is not the UI thread, so bound properties are set through the
                    // application dispatcher.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProgressBarHeader = "Searching for duplicate patients, please wait...";
                    }));

                    // False covers an exception, a failed server call and a stop; the description
                    // then reports how far the bar got.
                    if (!GetSearchForDuplicatePatientsData(window))
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ProgressBarDesc = "An error occurred. " + this.ProgressBarValue.ToString() + " records processed. ";
                        }));
                        suc = false;
                        this.IsOkButtonEnabled = true;
                        this.IsWaiting = true;
                        return;
                    }

                    // Reads the shared static list, which the search control clears before each
                    // run.
                    if (SearchControlData._searchDatas.Count == 0)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // The window is closed by the finally block once the box is shut.
                            CustomMessageBox.Show("No duplicate patients found", _window.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                        }));
                        return;
                    }

                    // Ids from all groups, sorted and de-duplicated, so a patient that appears in
                    // two groups is fetched only once.
                    List<int> patientsIds = SearchControlData.GetDuplicatePatientsIds(SearchControlData._searchDatas);
                    // The data is fetched before the stop check below, so a stop noticed there
                    // still waits for this call; a null result means the call failed and its error
                    // was shown.
                    var temp = GetDuplicatePatientsDataCommand(patientsIds);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProgressBarHeader = "Getting the duplicate patients' data...";
                    }));

                    // A stop discards the fetched data instead of adding it to _patientsData. It
                    // leaves the bar at the id count minus one (4 ids give 3) and clears the flag
                    // so the next run starts fresh.
                    if (_stop)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ProgressBarValue = 0;
                            this.ProgressBarValue = Convert.ToDouble(patientsIds.Count)-1;
                        }));
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ProgressBarHeader = "Searching for duplicate patients, please wait...";
                        }));
                        this.IsOkButtonEnabled = true;
                        this.IsWaiting = true;
                        _stop = false;
                        return;
                    }
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProgressBarHeader = "Searching for duplicate patients, please wait...";
                    }));

                    // _patientsData is appended to, not replaced.
                    if (temp != null)
                    {
                        SearchControlData._patientsData.AddRange(temp);

                        // AddRange has already copied the items into _patientsData, so clearing
                        // the local list leaves them there.
                        temp.Clear();
                    }
                }
                finally
                {
                    // Runs on every exit, including the early returns and an exception.
                    window.Dispatcher.Invoke(delegate ()
                    {
                        GetDataSuccess = suc;
                        IsFinished = false;
                    });

                    this.StopAsyncJob();

                    window.Dispatcher.Invoke(delegate ()
                    {
                        // Set on the field without notification, right before closing, so the OK
                        // command and UpdateProgressBar treat the job as over.
                        _isFinished = true;
                        window.Close();
                    });
                }
            });
            // Threads created this way are foreground threads by default.
            searchthread.Start();
        }
        #endregion

        #region StopAsyncJob
        private void StopAsyncJob()
        {

        }
        #endregion

        #region GetSearchForDuplicatePatientsData
        /// <summary>
        /// Returns false when an exception escapes or the search call failed (its error has been
        /// shown). Finding no duplicates returns true.
        /// </summary>
        private bool GetSearchForDuplicatePatientsData(ProgressBarWindow window)
        {
            try
            {
                // Called on the search thread, so these properties are set without the dispatcher.
                ProgressBarDesc = "Searching for duplicate patients...";

                // The bar restarts at 0 for each search.
                ProgressBarValue = 0;

                List<MergePatientsSearchData> searchDatas = SearchForDuplicatePatientsCommand();

                if (searchDatas != null)
                {
                    // An empty result is not an error: the header says so and true is returned,
                    // and StartProgress then finds no search data and shows its message.
                    if (searchDatas.Count == 0)
                    {
                        ProgressBarHeader = "No duplicate patients found";
                        return true;
                    }
                    // Appended to the shared list that StartProgress and
                    // SearchControlData.GroupDuplicatePatients read next.
                    SearchControlData._searchDatas.AddRange(searchDatas);
                    ProgressBarDesc = "Getting the duplicate patients' data...";
                }
                else
                {
                    // A null search result means the call failed or was stopped.
                    return false;
                }

                // The previous grouped rows are cleared only when no stop is pending, so a stopped
                // run leaves the old list in place.
                if (!_stop)
                {
                    SearchControlData._groupedDuplicatePatients.Clear();
                    SearchControlData._duplicatePatients.Clear();
                }

                return true;
            }
            catch (System.Exception ex)
            {
                string message = "An error occurred while getting the duplicated patients. Error: {0}";
                // The {0} in the message takes the exception text; this overload shows it even if
                // an earlier error was shown.
                ShowErrorMsg(message, ex.Message);
                return false;
            }
        }
        #endregion

        #region SearchForDuplicatePatientsCommand
        /// <summary>
        /// Every failure is shown to the user and returned as null, so callers cannot tell an error
        /// from a stop.
        /// </summary>
        private List<MergePatientsSearchData> SearchForDuplicatePatientsCommand()
        {

            try
            {
                // The stop flag is checked before the server call, so a pending stop costs no
                // request.
                if (!_stop)
                {
                    return SearchControlData.SearchForDuplicatePatients(this._businessApi);
                }
                else
                {
                    // A stop request is consumed here, and the null return ends the search.
                    _stop = false;
                    return null;
                }
            }
            catch (Exception ex)
            {
                ShowErrorMsg("Error: " + ex.Message);
                return null;
            }
        }
        #endregion

        #region GetDuplicatePatientsDataCommand
        private List<DuplicatePatientsData> GetDuplicatePatientsDataCommand(List<int> patientsIds)
        {
            try
            {
                // Any exception is shown and turned into null, and the caller then adds no data.
                return SearchControlData.GetDuplicatePatientsData(this._businessApi, patientsIds);
            }
            catch (Exception ex)
            {
                ShowErrorMsg("Error: " + ex.Message);
                return null;
            }
        }
        #endregion

        #region ShowErrorMsg
        /// <summary>
        /// Shows only the first error for the lifetime of this view model; later calls are dropped.
        /// The progress window is closed when the search ends.
        /// </summary>
        public void ShowErrorMsg(string ResID)
        {
            // Only the first call of this overload is shown for the life of this instance; later
            // calls return here.
            if (_firstErrorShown)
                return;
            _firstErrorShown = true;

            // Dispatcher.Invoke is synchronous, so the calling thread waits until the Show call
            // returns.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CustomMessageBox.Show(ResID, _window.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }));
        }
        #endregion

        #region ShowErrorMsg(overload)
        public void ShowErrorMsg(string ResID, params object[] VarMsg)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // VarMsg fills the format placeholders, e.g. "Error: {0}" with "timeout" shows
                // "Error: timeout".
                CustomMessageBox.Show(string.Format(ResID, VarMsg), _window.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }));
        }
        #endregion
        #endregion
    }
}
