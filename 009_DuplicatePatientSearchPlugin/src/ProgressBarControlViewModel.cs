using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using BusinessAPI;
using CommonControlsLibrary;
using CommonUtil;
using NoahSystemCS_SharedLib;
using Noah.MessageBox;
using Noah.MessageBox.Commands;
using UserManager;
using System.Windows.Threading;
using System.Security;
using System.Security.RightsManagement;
using BusinessSystemExternalControlsLibrary.Security.Notifications;
using SecureNotification = BusinessSystemExternalControlsLibrary.Security.Notifications.SecureNotification;

namespace DuplicatePatientSearchPlugin
{
    public class ProgressBarControlViewModel : ViewModelBase
    {
        #region Private Members
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        private log4net.ILog _log;
        private ProgressBarWindow _window = null;
        private bool _isOkButtonEnabled;
        private double _progressBarValue;
        private string _progressBarHeader;
        private string _progressBarDesc;
        private bool _isWaiting;
        private int _status = 0;
        private bool _firstErrorShown;
        private string jobid;
        private ICommand _okButtonCommand;
        private bool _stop;
        private bool _getDataSuccess;
        private bool _isFinished;
        private int _progressStep;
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
                if (_okButtonCommand == null)
                    _okButtonCommand = new RelayCommand(param => this.OnOkCommand(param));

                return _okButtonCommand;
            }
        }
        #endregion

        #endregion

        #region Constructor

        public ProgressBarControlViewModel(Privevex.Noah.BusinessAPI.BusinessAPI businessApi, log4net.ILog log)
        {
            this._businessApi = businessApi;
            this._log = log;
        }

        #endregion

        #region Event Handlers

        private void OnOkCommand(object obj)
        {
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
        /// <summary>
        /// Ignored once the run has finished or before a window is attached. The counter is added
        /// to the current value, not assigned.
        /// </summary>
        public void UpdateProgressBar(string message, double counter)
        {
            if (_window != null && !_isFinished)
            {
                _window.Dispatcher.Invoke(delegate ()
                {
                    ProgressBarDesc = message;
                    ProgressBarValue += counter;
                });
            }
        }
        #endregion

        #region StartProgress
        public void StartProgress(ProgressBarWindow window)
        {
            _window = window;
            _progressStep = 0;
            ProgressBarHeader = "Ara\u015Ft\u0131rma Ba\u015Flad\u0131...";
            // The search runs on a background thread so the window keeps repainting; every bound
            // property is set through a dispatcher call.
            var searchthread = new Thread(delegate ()
            {

                bool suc = true;

                try
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProgressBarHeader = "Yinelenen Hasta Ara\u015Ft\u0131r\u0131l\u0131yor L\u00FCtfen Bekleyiniz...";
                    }));

                    if (!GetSearchForDuplicatePatientsData(window))
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ProgressBarDesc = "Hata olu\u015Ftu. " + this.ProgressBarValue.ToString() + " kay\u0131t i\u015Flendi. ";
                        }));
                        suc = false;
                        // These two setters run on the worker thread, not through the dispatcher
                        // as the other updates do.
                        this.IsOkButtonEnabled = true;
                        this.IsWaiting = true;
                        return;
                    }

                    // Reads the shared static list, so it counts leftovers from an earlier run as
                    // well as this one.
                    if (SearchControlData._searchDatas.Count == 0)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            var box = NoahMessageBox.Create();
                            box.Message = "Yinelenen Hasta Bulunamad\u0131";
                            box.Image = NoahMessageBoxImg.Information;
                            box.Buttons.Add(new NoahMessageBoxButton("OK", new RelayCommand(_ => { box.SetClose(); _window.Close(); }, null), true, true));
                            box.Show(this._window);
                        }));
                        return;
                    }

                    // Ids are collected, sorted and de-duplicated before the single bulk details
                    // request.
                    List<int> patientsIds = GetDuplicatePatientsIds(SearchControlData._searchDatas);
                    var temp = GetDuplicatePatientsDataCommand(patientsIds);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProgressBarHeader = "Yinelenen Hasta Aran\u0131yor. Asl\u0131nda \u00C7ok Var. 40 Tanesini G\u00F6steriyoruz..";
                    }));

                    // _stop is checked only after the details request has returned, so setting it
                    // cannot cut that call short.
                    if (_stop)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ProgressBarValue = 0;
                            this.ProgressBarValue = Convert.ToDouble(patientsIds.Count)-1;
                        }));
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            this.ProgressBarHeader = "Yinelenen Hasta Ara\u015Ft\u0131r\u0131l\u0131yor L\u00FCtfen Bekleyiniz...";
                        }));
                        this.IsOkButtonEnabled = true;
                        this.IsWaiting = true;
                        // The flag is reset here so the next run does not stop at once.
                        _stop = false;
                        return;
                    }
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        this.ProgressBarHeader = "Yinelenen Hasta Ara\u015Ft\u0131r\u0131l\u0131yor L\u00FCtfen Bekleyiniz...";
                    }));

                    // A null result means the request failed and an error message has already been
                    // shown; nothing is appended.
                    if (temp != null)
                    {
                        SearchControlData._patientsData.AddRange(temp);

                        // Clearing temp leaves the copied entries in the shared list untouched,
                        // because AddRange has already copied the references.
                        temp.Clear();
                    }
                }
                finally
                {
                    window.Dispatcher.Invoke(delegate ()
                    {
                        GetDataSuccess = suc;
                        IsFinished = false;
                    });

                    this.StopAsyncJob();

                    window.Dispatcher.Invoke(delegate ()
                    {
                        // The backing field is set directly so OnOkCommand allows Close; the
                        // second dispatcher call then closes the window without waiting for OK.
                        _isFinished = true;
                        window.Close();
                    });
                }
            });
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
        /// Returns false only when an exception escapes. Finding no duplicates and failed search
        /// calls both return true.
        /// </summary>
        private bool GetSearchForDuplicatePatientsData(ProgressBarWindow window)
        {
            try
            {
                // This runs on the worker thread and sets bound properties without the dispatcher.
                ProgressBarDesc = "Yinelenen hasta aran\u0131yor...";

                ProgressBarValue = 0;

                List<MergePatientsSearchData> searchDatas = SearchForDuplicatePatientsCommand();

                if (searchDatas != null)
                {
                    if (searchDatas.Count == 0)
                    {
                        ProgressBarHeader = "Yinelenen Hasta Bulunamad\u0131";
                        return true;
                    }
                    SearchControlData._searchDatas.AddRange(searchDatas);
                    ProgressBarDesc = "Yinelenen hasta bilgileri getiriliyor...";
                }
                else
                {
                    // A null search result falls back to an active background merge-search job.
                    // With no job number above zero, the method reports success and adds nothing.
                    int lastjobNo = _businessApi.Search.Patients.GetMergeSearchActiveJobNo();
                    if (lastjobNo > 0)
                        jobid = _businessApi.Search.Patients.MergeSearchRetrieve(lastjobNo);
                    else
                        return true;
                    if (jobid == null || jobid == "")
                        return true;
                    else
                    {
                        ProgressBarHeader = "Yinelenen Hasta Bulunamad\u0131";
                        ProgressBarDesc = "A\u015Fa\u011F\u0131daki butona t\u0131klayarak i\u015Flemi durdurabilirsiniz.";

                        var mssd = new MergePatientsSearchData();
                        // PatientIds is appended to, with += on a new object, and takes the job
                        // result text, which is later split on ';' like any search result.
                        mssd.PatientIds += jobid;
                        mssd.SortDate = DateTime.Today;
                        SearchControlData._searchDatas.Add(mssd);
                    }
                }

                // The displayed collections are cleared only when no stop was requested, so a
                // stopped run keeps the previous results.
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
                ShowErrorMsg(message, ex.Message);
                return false;
            }
        }
        #endregion

        #region SearchForDuplicatePatientsCommand
        /// <summary>
        /// Searches with a single criteria set, SOURCE=3, and 0 as the second argument. Every
        /// failure is shown to the user and returned as null, so callers cannot tell an error from
        /// a stop.
        /// </summary>
        private List<MergePatientsSearchData> SearchForDuplicatePatientsCommand()
        {

            try
            {
                if (!_stop)
                {
                    List<KeyValuePair<string, int>> account = new List<KeyValuePair<string, int>>();
                    account.Add(new KeyValuePair<string, int>("SOURCE", 3));
                    List<List<KeyValuePair<string, int>>> accountList = new List<List<KeyValuePair<string, int>>>();
                    accountList.Add(account);
                    return this._businessApi.Search.Patients.GetSearchForDuplicatePatients(accountList, 0);
                }
                else
                {
                    // A stop request is consumed here, and the null return sends the caller down
                    // the active-job path.
                    _stop = false;
                    return null;
                }
            }
            catch (SecurityNotificationException ex)
            {
                ShowErrorMsg(SecureNotification.GetText(ex));
                return null;
            }
            catch (ArgumentException ex)
            {
                ShowErrorMsg(TXTCommon.ID + ": " + ex.ToNoahExceptionString());
                return null;
            }
            catch (Exception ex)
            {
                ShowErrorMsg(TXTCommon.ERR + ": " + ex.ToNoahExceptionString());
                return null;
            }
        }
        #endregion

        #region GetDuplicatePatientsDataCommand
        private List<DuplicatePatientsData> GetDuplicatePatientsDataCommand(List<int> patientsIds)
        {
            try
            {
                return this._businessApi.Search.Patients.GetPatientsDataForGPDP2(patientsIds);
            }
            catch (SecurityNotificationException ex)
            {
                ShowErrorMsg(SecureNotification.GetText(ex));
                return null;
            }
            catch (ArgumentException ex)
            {
                ShowErrorMsg(TXTCommon.ID + ": " + ex.ToNoahExceptionString());
                return null;
            }
            catch (Exception ex)
            {
                ShowErrorMsg(TXTCommon.ERR + ": " + ex.ToNoahExceptionString());
                return null;
            }
        }
        #endregion

        #region GetDuplicatePatientsIds
        /// <summary>
        /// Takes ';'-separated id strings and silently skips pieces that are not integers. Example:
        /// "5;3;x;5" gives [3,5].
        /// </summary>
        private List<int> GetDuplicatePatientsIds(List<MergePatientsSearchData> searchDatas)
        {
            List<int> ids = new List<int>();

            foreach (var item in searchDatas)
            {
                foreach (string id in item.PatientIds.Split(';'))
                {
                    int value;

                    if (int.TryParse(id, out value))
                    {
                        ids.Add(value);
                    }
                }
            }

            ids.Sort();

            // Distinct keeps the order it is given, so the result stays in ascending order.
            return ids.Distinct().ToList();
        }
        #endregion

        #region GPDPHandler2
        /// <summary>
        /// Handles a command callback whose method name is "TriggerProgressBar". Each call adds a
        /// quarter: after three calls the text reads 75%. The bar value is reset to 0 each time,
        /// and a fifth call would show 125%.
        /// </summary>
        private object GPDPHandler2(Noah4SystemCommand cmd)
        {
            object cmdResult = null;
            switch (cmd.Method)
            {
                case "TriggerProgressBar":
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        _progressStep++;
                        this.ProgressBarDesc = string.Format("Ar\u015Fiv Hastalar\u0131... {0}%", Convert.ToInt32((_progressStep * 100) / 4));
                        this.ProgressBarValue = 0;
                    }));
                    break;
            }

            return cmdResult;

        }
        #endregion

        #region ShowErrorMsg
        /// <summary>
        /// Shows only the first error for the lifetime of this view model; later calls are dropped.
        /// Pressing OK on the box also closes the progress window.
        /// </summary>
        public void ShowErrorMsg(string ResID)
        {
            if (_firstErrorShown)
                return;
            _firstErrorShown = true;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var box = NoahMessageBox.Create();
                box.Message = ResID;
                box.Image = NoahMessageBoxImg.Warning;
                box.Buttons.Add(new NoahMessageBoxButton("OK", new RelayCommand(_ => { box.SetClose(); _window.Close(); }, null), true, true));
                box.Show(this._window);
            }));
        }
        #endregion

        #region ShowErrorMsg(overload)
        /// <summary>
        /// Unlike the single-argument overload, this one always shows a box. ResID is a format
        /// string that receives VarMsg.
        /// </summary>
        public void ShowErrorMsg(string ResID, params object[] VarMsg)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var box = NoahMessageBox.Create();
                box.Message = string.Format(ResID, VarMsg);
                box.Image = NoahMessageBoxImg.Warning;
                box.Buttons.Add(new NoahMessageBoxButton("OK", new RelayCommand(_ => { box.SetClose(); _window.Close(); }, null), true, true));
                box.Show(this._window);
            }));
        }
        #endregion
        #endregion
    }
}
