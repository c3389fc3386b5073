/*
 * Runs a duplicate-patient search behind a progress window. StartProgress stores the window,
 * resets the bound fields and starts a BackgroundWorker. The worker fetches search rows from the
 * business API, reduces them to distinct numeric patient ids, loads detail data for those ids and
 * opens the merge window through the window's dispatcher. Its true or false result decides, in the
 * completion handler, whether the bound fields show success or error text. The OK command sets a
 * stop flag and closes the window, so StartProgress must run before the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Privevex.Noah.BusinessAPI;
using log4net;
using NoahSystemCS_SharedLib;
using UserManager;

namespace Privevex.Noah.HIPAALog
{
    //=========================================================
    // 
    // Name         :   ProgressBarControlViewModel
    // 
    // Description  :   Progress Bar Control View Model 
    // 
    // Functions    :   public ProgressBarControlViewModel(BusinessAPI.BusinessAPI businessApi, ILog log)
    //                  private void OnOkCommand(object obj)
    //                  private void OnCloseWindowCommand(object obj)
    //                  public void UpdateProgressBar(string message, double counter)
    //                  public void StartProgress(ProgressBarWindow window)
    //                  private bool GetSearchForDuplicatePatientsData(ProgressBarWindow window)
    //                  private List<MergePatientsSearchData> SearchForDuplicatePatientsCommand()
    //                  private List<DuplicatePatientsData> GetDuplicatePatientsDataCommand(
    //                                              List<int> patientsIds)
    //                  private List<int> GetDuplicatePatientsIds(
    //                                              List<MergePatientsSearchData> searchDatas)
    //                  private void StopAsyncJob()
    //      
    //=============================================================
    public class ProgressBarControlViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; both the duplicate search and the detail request go through
        /// it.
        /// </summary>
        private BusinessAPI.BusinessAPI _businessApi;
        private ILog _log;
        /// <summary>
        /// Assigned by StartProgress; OnOkCommand dereferences it, so invoking the command before
        /// StartProgress throws a NullReferenceException.
        /// </summary>
        private ProgressBarWindow _window;
        private bool _isOkButtonEnabled;
        private double _progressBarValue;
        private string _progressBarHeader;
        private string _progressBarDesc;
        private bool _isWaiting;
        private int _status;
        private bool _firstErrorShown;
        private string jobid;

        #endregion //Fields

        #region Commands

        private ICommand _okButtonCommand;

        #endregion

        /// <summary>
        /// Set by StopAsyncJob while the job is unfinished; GetSearchForDuplicatePatientsData reads
        /// it once, before its first API call, so a stop requested after the search has begun does
        /// not interrupt it.
        /// </summary>
        private bool _stop;
        private bool _getDataSuccess;
        /// <summary>
        /// UpdateProgressBar and the error branch of StartProgress write this field directly,
        /// bypassing the IsFinished setter, so those writes raise no change notification;
        /// StopAsyncJob reads it.
        /// </summary>
        private bool _isFinished;
        private int _progressStep;

        #region Properties

        /// <summary>
        /// Each setter below stores the value and raises PropertyChanged with no equality check, so
        /// assigning an unchanged value still refreshes the bound view.
        /// </summary>
        public string ProgressBarHeader
        {
            get { return _progressBarHeader; }
            set
            {
                _progressBarHeader = value;
                OnPropertyChanged("ProgressBarHeader");
            }
        }

        public double ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        public string ProgressBarDesc
        {
            get { return _progressBarDesc; }
            set
            {
                _progressBarDesc = value;
                OnPropertyChanged("ProgressBarDesc");
            }
        }

        public bool IsOkButtonEnabled
        {
            get { return _isOkButtonEnabled; }
            set
            {
                _isOkButtonEnabled = value;
                OnPropertyChanged("IsOkButtonEnabled");
            }
        }

        /// <summary>
        /// StartProgress sets this to 0 while searching and on failure, and to 100 after a
        /// successful search.
        /// </summary>
        public int Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public bool IsWaiting
        {
            get { return _isWaiting; }
            set
            {
                _isWaiting = value;
                OnPropertyChanged("IsWaiting");
            }
        }

        public bool GetDataSuccess
        {
            get
            {
                return this._getDataSuccess;
            }
            set
            {
                this._getDataSuccess = value;
                OnPropertyChanged("GetDataSuccess");
            }
        }

        public bool IsFinished
        {
            get
            {
                return this._isFinished;
            }
            set
            {
                this._isFinished = value;
                OnPropertyChanged("IsFinished");
            }
        }
        #endregion //Properties

        #region ICommand

        public ICommand OkButtonCommand
        {
            get { return _okButtonCommand; }
        }

        #endregion //ICommand


        #region Constructor

        public ProgressBarControlViewModel(BusinessAPI.BusinessAPI businessApi, ILog log)
        {

            _businessApi = businessApi;
            _log = log;

            // The can-execute delegate returns true unconditionally, so the command can run at any
            // time.
            _okButtonCommand = new RelayCommand(OnOkCommand, param => true);
        }

        #endregion //Constructor

        #region ICommand Functions

        private void OnOkCommand(object obj)
        {
            StopAsyncJob();

            // In WPF, DialogResult can only be set on a window opened with ShowDialog, and setting
            // it ends that dialog.
            _window.DialogResult = true;
            _window.Close();

        } //OnOkCommand

        private void OnCloseWindowCommand(object obj)
        {
            StopAsyncJob();

            _window.Close();

        } //OnCloseWindowCommand

        #endregion //ICommand Functions

        /// <summary>
        /// update progress bar status and msg
        /// </summary>
        /// <param name="message"></param>
        /// <param name="counter"></param>
        public void UpdateProgressBar(string message, double counter)
        {
            // Finished means the counter has reached 100: 100 or 120 mark the job finished, 99.5
            // does not, and a finished job keeps StopAsyncJob from setting the stop flag.
            _isFinished = counter >= 100;
            this.ProgressBarDesc = message;
            this.ProgressBarValue = counter;
        } //UpdateProgressBar

        /// <summary>
        /// start progress bar to look for duplicate patients
        /// </summary>
        /// <param name="window"></param>
        public void StartProgress(ProgressBarWindow window)
        {
            _window = window;

            this.ProgressBarValue = 0;
            this.ProgressBarHeader = MultiLanguage.g("Find_Duplicate");
            this.ProgressBarDesc = MultiLanguage.g("Loading_caseresult");
            this.Status = 0;
            this.IsWaiting = true;
            _progressStep = 1;
            //search for patients
            var worker = new System.ComponentModel.BackgroundWorker();

            // DoWork runs on a thread-pool thread and must not touch the window directly; its bool
            // result reaches RunWorkerCompleted through e.Result.
            worker.DoWork += (s, e) =>
            {
                e.Result = GetSearchForDuplicatePatientsData(window);
            };
            // RunWorkerCompleted is raised on the thread that called RunWorkerAsync when that
            // thread has a synchronization context, such as the WPF UI thread, so the bound
            // properties are updated there.
            worker.RunWorkerCompleted += (s, e) =>
            {
                // The cast relies on DoWork completing normally, which
                // GetSearchForDuplicatePatientsData ensures by catching its exceptions; had DoWork
                // thrown, reading e.Result would throw instead.
                if ((bool)e.Result)
                {
                    this.ProgressBarHeader = MultiLanguage.g("Find_duplicateProgressBarHeader");
                    this.ProgressBarDesc = MultiLanguage.g("Find_duplicateProgressBarDesc");
                    this.Status = 100;
                    this.IsWaiting = false;
                }
                else
                {
                    // Marking the job finished keeps a later StopAsyncJob from setting the stop
                    // flag.
                    _isFinished = true;
                    this.ProgressBarHeader = MultiLanguage.g("jobstatus_error");
                    this.ProgressBarDesc = MultiLanguage.g("jobstatus_error");
                    this.Status = 0;
                    this.IsWaiting = false;
                    ShowErrorMsg("Find_duplicateError","");
                }
            };

            worker.RunWorkerAsync();

        }//StartProgress

        /// <summary>
        /// Stop the running async job
        /// </summary>
        private void StopAsyncJob()
        {
            _progressStep = 100;

            _log.Debug("In StopAsyncJob");

            // Once UpdateProgressBar has reported 100 or the search has failed, there is nothing
            // left to stop.
            if (_isFinished == false)
            {
                _stop = true;
            }

        } //StopAsyncJob

        #region Business Logic

        /// <summary>
        /// Get duplicate patients data
        /// </summary>
        /// <returns></returns>
        private bool GetSearchForDuplicatePatientsData(ProgressBarWindow window)
        {
            List<MergePatientsSearchData> searchDatas;
            List<int> patiensIds;
            List<DuplicatePatientsData> duplicateDatas;

            // A stop requested before the worker reaches this point skips the whole search and
            // still returns true.
            if (!_stop)
            {
                try
                {
                    // Three steps in order: fetch search rows, reduce them to distinct patient
                    // ids, then load detail data for those ids; an exception in any step ends the
                    // sequence at the catch blocks below.
                    searchDatas = SearchForDuplicatePatientsCommand();
                    patiensIds = GetDuplicatePatientsIds(searchDatas);
                    duplicateDatas = GetDuplicatePatientsDataCommand(patiensIds);


                    // The merge window must be created on the UI thread that owns window; Invoke
                    // is synchronous, so the worker waits until ShowMergeDuplicatesWindow returns.
                    window.Dispatcher.Invoke(
                        new Action(delegate()
                        {
                            window.ShowMergeDuplicatesWindow(duplicateDatas);
                        }));

                    ShowErrorMsg("Find_Duplicate_Duplicates_Found");
                }
                catch(Noah4SystemAPIException noah4Ex)
                {
                    _log.Error("Error in GetSearchForDuplicatePatientsData():" + noah4Ex.Description);
                    // Finding no duplicates arrives as an exception with this code but counts as a
                    // normal outcome: control falls through to return true, so the completion
                    // handler shows the success text.
                    if (noah4Ex.ErrorCode == "Find_Duplicate_No_Duplicates_Found")
                    {
                        ShowErrorMsg("Find_Duplicate_No_Duplicates_Found");
                    }
                    else
                    {
                        // Any other API error code, like any other exception below, is logged and
                        // reported as failure.
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Error in GetSearchForDuplicatePatientsData():" + ex.Message);
                    return false;
                }
            }

            return true;
        } //GetSearchForDuplicatePatientsData

        /// <summary>
        /// Search Duplicate Patients
        /// </summary>
        /// <returns></returns>
        private List<MergePatientsSearchData> SearchForDuplicatePatientsCommand()
        {

            _log.Debug("In SearchForDuplicatePatientsCommand");

            List<MergePatientsSearchData> ret;

           
            ret = _businessApi.call_SearchForDuplicatePatients();

            return ret;

        }//SearchForDuplicatePatientsCommand

        /// <summary>
        /// Get Duplicate Patients detailed data
        /// </summary>
        /// <param name="patientsIds"></param>
        /// <returns></returns>
        private List<DuplicatePatientsData> GetDuplicatePatientsDataCommand(List<int> patientsIds)
        {

            _log.Debug("In GetDuplicatePatientsDataCommand");

            List<DuplicatePatientsData> ret;

           
            ret = _businessApi.call_GetDuplicatePatientsData(patientsIds);
         
            return ret;

        }

        /// <summary>
        /// Get List of duplicate MPI
        /// </summary>
        /// <param name="searchDatas"></param>
        /// <returns></returns>
        private List<int> GetDuplicatePatientsIds(List<MergePatientsSearchData> searchDatas)
        {
            _log.Debug("In GetDuplicatePatientsIds");

            var patientIds = new List<int>();

            // The outer loop stops one short of the last row, which is handled after it; with a
            // single row it does not run at all.
            for (var i = 0; i < searchDatas.Count - 1; i++)
            {
                // An id is the Original_MPI text with every "MPI" removed, so "MPI42" gives 42;
                // text that is not then a valid integer makes Convert.ToInt32 throw
                // FormatException.
                var id = Convert.ToInt32(searchDatas[i].Original_MPI.Replace("MPI", ""));
                if (!patientIds.Contains(id))
                {
                    patientIds.Add(id);
                }

                // Every branch of this scan adds row i's own Original_MPI id, which the lines
                // above have already added, so the list ends as the distinct Original_MPI ids in
                // order of first appearance; the break ends the scan at the next row sharing row
                // i's Original_MPI.
                for (var j = i + 1; j < searchDatas.Count; j++)
                {
                    if (searchDatas[i].Original_MPI == searchDatas[j].Duplicate_MPI)
                    {
                        id = Convert.ToInt32(searchDatas[i].Original_MPI.Replace("MPI", ""));
                        if (!patientIds.Contains(id))
                        {
                            patientIds.Add(id);
                        }
                    }
                    else if (searchDatas[i].Original_MPI == searchDatas[j].Original_MPI)
                    {
                        break;
                    }
                    else
                    {
                        id = Convert.ToInt32(searchDatas[i].Original_MPI.Replace("MPI", ""));
                        if (!patientIds.Contains(id))
                        {
                            patientIds.Add(id);
                        }
                    }
                }
            }

            // Last throws InvalidOperationException on an empty list, which the caller's general
            // catch turns into a failed search. Example: rows with Original_MPI MPI5, MPI5, MPI9
            // give 5 from the loop and 9 here, returning [5, 9].
            var lastSearchData = searchDatas.Last();
            var lastId = Convert.ToInt32(lastSearchData.Original_MPI.Replace("MPI", ""));
            if (!patientIds.Contains(lastId))
            {
                patientIds.Add(lastId);
            }

            return patientIds;
        } //GetDuplicatePatientsIds

        #endregion //Business Logic

        private object GPDPHandler2(Noah4SystemCommand cmd)
        {
            _log.Debug("In GPDPHandler2");

            switch (cmd.Type)
            {
                case Noah4SystemCommand.CommandType.GetIsExternalWriteBackState:
                    return -1;

                case Noah4SystemCommand.CommandType.ShowView:
                    break;

                default:
                    break;
            }

            return null;

        } //GPDPHandler2

        #region Error Message

        /// <summary>
        ///  function to show resource manager error msg
        /// </summary>
        /// <param name="ResID"></param>
        public void ShowErrorMsg(string ResID)
        {
            string s;
            s = MultiLanguage.g(ResID);
        }  //ShowErrorMsg

        /// <summary>
        ///  function to show resource manager error msg with parameters
        /// </summary>
        /// <param name="ResID"></param>
        /// <param name="VarMsg"></param>
        public void ShowErrorMsg(string ResID, params object[] VarMsg)
        {
        }  //ShowErrorMsg

        #endregion //Error Message
    }
}//HIPAALog
