using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using log4net;
using System.ComponentModel;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.HIPAALog.Properties;
using Microsoft.Win32;
using Action = System.Action;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Interaction logic for ActivityLogView.xaml
    /// </summary>
    public partial class ActivityLogViewControl : UserControl
    {
        public Window CallingWindow { get; set; }

        private INoahClient _noahClient;
        private int _instanceId;
        private static ILog _log;
        private static BusinessAPI.BusinessAPI _businessApi;

        #region dependency

        private static readonly DependencyProperty _StackPanelPagingEnabledActProperty =
            DependencyProperty.Register("StackPanelPagingEnabledAct", typeof (bool), typeof (ActivityLogViewControl),
                new PropertyMetadata(false));

        public bool StackPanelPagingEnabledAct
        {
            get { return (bool) GetValue(_StackPanelPagingEnabledActProperty); }
            set { SetValue(_StackPanelPagingEnabledActProperty, value); }
        }

        private static readonly DependencyProperty _pageNumberProperty =
            DependencyProperty.Register("PageNumber", typeof(int), typeof(ActivityLogViewControl), new PropertyMetadata(0));

            public int PageNumber
            {
                get
                {
                    var result = (int) GetValue(_pageNumberProperty);

                    // check for negatives and clear them if found. there shouldn't be any.
                    if (result < 0)
                    {
                        result = 0;
                        SetValue(_pageNumberProperty, result);
                    }

                    return result;
                }
                set { SetValue(_pageNumberProperty, value); }
            }

        private static readonly DependencyProperty _numberOfRecordsActProperty =
            DependencyProperty.Register("NumberOfRecordsAct", typeof(int), typeof(ActivityLogViewControl), new PropertyMetadata(0));

        public int NumberOfRecordsAct
        {
            get { return (int) GetValue(_numberOfRecordsActProperty); }
            set { SetValue(_numberOfRecordsActProperty, value); }
        }


        private static readonly DependencyProperty _listHeightActProperty =
            DependencyProperty.Register("ListHeightAct", typeof (int), typeof (ActivityLogViewControl),
                new PropertyMetadata(489));

        public int ListHeightAct
        {
            get { return (int) GetValue(_listHeightActProperty); }
            set { SetValue(_listHeightActProperty, value); }
        }

        private static readonly DependencyProperty _listWidthActProperty =
            DependencyProperty.Register("ListWidthAct", typeof (int), typeof (ActivityLogViewControl),
                new PropertyMetadata(599));

        public int ListWidthAct
        {
            get { return (int) GetValue(_listWidthActProperty); }
            set { SetValue(_listWidthActProperty, value); }
        }


        private static readonly DependencyProperty _moreDataVisiblyActProperty =
            DependencyProperty.Register("MoreDataVisiblyAct", typeof (Visibility), typeof (ActivityLogViewControl),
                new PropertyMetadata(Visibility.Hidden));

        public Visibility MoreDataVisiblyAct
        {
            get { return (Visibility) GetValue(_moreDataVisiblyActProperty); }
            set { SetValue(_moreDataVisiblyActProperty, value); }
        }

        #endregion

        public string PagingStateText
        {
            get { return this.LabelPagingState.Content as string; }
            set { this.LabelPagingState.Content = value; }
        }

        private FilterData CurrentFilter
        {
            get { return this.GetCurrentFilter(); }
        }

        private static readonly DependencyProperty _selectedArchiveNumberProperty = DependencyProperty.Register(
            "SelectedArchiveNumber", typeof(int), typeof(ActivityLogViewControl),
            new PropertyMetadata(-1));

        private static readonly DependencyProperty _selectedArchiveProperty = DependencyProperty.Register(
            "SelectedArchive", typeof (string), typeof (ActivityLogViewControl),
            new PropertyMetadata(""));

        public string SelectedArchive
        {
            get { return (string) GetValue(_selectedArchiveProperty); }
            set { SetValue(_selectedArchiveProperty, value); }
        }

        private DateTime? _fromDate;
        private DateTime? _toDateTime;
        private static LogFilter logFilter = new LogFilter();

        private static List<LogRecData> _records;
        private static readonly object _recordsLock = new object();

        private List<object> _pagingSet;

        private List<string> _usersFilterList;
        private List<string> _computerNameFilterList;
        private List<string> _patientsNoFilterList;
        private List<string> _activitysFilterList;
        private List<string> _patientsFirstNameFilterList;
        private List<string> _patientsMiddleNameFilterList;
        private List<string> _patientsLastNameFilterList;
        private List<string> _noahVersionFilterList;

        private List<ArchivedFile> _archivedFilesList;

        public List<ArchivedFile> ArchivedFilesList
        {
            get { return this._archivedFilesList; }
            set { this._archivedFilesList = value; }
        }

        private static Popup _ppDateRange;

        private static int _maxRecordsPerPage = 1000;

        private static int _maxRecordToRead = 25000;
        private static string _getMoreData = "Get more data";
        private static int _maxRecGetMoreData = 1000;
        private static bool _fillInMoreData = false;

        private bool _loadedInWindow =false;
        private bool _initialized = false;

        private static string[] _archivedFiles;

        public static ObservableCollection<LogRecData> _filterSortedRecords = new ObservableCollection<LogRecData>();
        private DateTime _archiveFromDate;
        private DateTime _archiveToDate;


        private static GridViewColumnHeader _curSortCol;
        private static ListSortDirection _listSortDirection = ListSortDirection.Descending;
        private static string _listSortField = "DateTime";

        public int SelectedArchiveNumber
        {
            get { return (int) GetValue(_selectedArchiveNumberProperty); }
            set { SetValue(_selectedArchiveNumberProperty, value); }
        }

        private string _recordsOf;
        private string _doYouWantToExportAllText;

        private bool _firstRun = true;

        private Thread _thread;

        private static bool _fillLogRunning = false;

        public ActivityLogViewControl()
        {
            if (_log == null)
                _log = LogManager.GetLogger(typeof(ActivityLogViewControl));

            this._instanceId = GetHashCode();
            _log.Info(this._instanceId + " : ActivityLogViewControl created");

            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after Unloaded let the connection go: the view takes a new one.
            if (_loadedInWindow && _businessApi == null && LogCtrl.checkUserRole != 0)
                InitializeBusinessApi();
            // The page found that the user may not view the activity log.
            if (_loadedInWindow || LogCtrl.checkUserRole == 0)
                return;
            _loadedInWindow = true;

            if (false == _initialized)
            {
                _initialized = true;

                _log.Info(this._instanceId + " : Activity Log.UserControl_Loaded");

                lock (_recordsLock)
                    _records = new List<LogRecData>();

                _filterSortedRecords = new ObservableCollection<LogRecData>();

                _archivedFilesList = new List<ArchivedFile>();

                _archivedFiles = new string[] { };

                cmbActivity.Items.Clear();
                cmbComputerName.Items.Clear();
                cmbNoahVersion.Items.Clear();
                cmbPatientFirstName.Items.Clear();
                cmbPatientLastName.Items.Clear();
                cmbPatientMiddleName.Items.Clear();
                cmbPatientNo.Items.Clear();
                cmbUser.Items.Clear();

                NoahClientConnect();
                InitializeBusinessApi();

                SetTextOnControls();
                this.StackPanelPagingEnabledAct = true;
                this.Enable_DisableControls(false);

#if HIDE_RECORD_LIMIT
                this.StackPanelPaging.Visibility = Visibility.Collapsed;
#endif

                this._pagingSet = new List<object>();

                StartFillLog();
                btnExport.Content = btnExport.Content + Properties.Resources.awaitMsg;

                this._usersFilterList = new List<string>();
                this._computerNameFilterList = new List<string>();
                this._patientsNoFilterList = new List<string>();
                this._activitysFilterList = new List<string>();
                this._patientsFirstNameFilterList = new List<string>();
                this._patientsMiddleNameFilterList = new List<string>();
                this._patientsLastNameFilterList = new List<string>();
                this._noahVersionFilterList = new List<string>();

                this.SetDatePickerDates();
            }
            // Defer the UI update when the window is opened via ShowDialog()
            Dispatcher.InvokeAsync(() => { this.SortColumns(ColumnHeaderDateTime); });

#if HIDE_RECORD_LIMIT
            this.StackPanelPaging.Visibility = Visibility.Collapsed;
#endif
        }

        public void HideArchiveFuncionality()
        {
            this._hideArchiveFuncionality = true;
            this.btnViewArchive.Visibility = System.Windows.Visibility.Hidden;
            this.TextBoxbtnViewArchive.Visibility = System.Windows.Visibility.Hidden;
            this.btnCloseArchive.Visibility = System.Windows.Visibility.Hidden;
            this.TextBoxbtnCloseArchive.Visibility = System.Windows.Visibility.Hidden;
        }

        private bool _hideArchiveFuncionality = false;

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _log.Info(this._instanceId + " : ActivityLogViewControl.Closed");

            _fillLogRunning = false;

            CloseBusinessApiConnection();
        }

        private void SetTextOnControls()
        {
            lblDateRange.Content = Properties.Resources.DateRange;
            btnDateRange.Content = Properties.Resources.All;

            btnGetMoreData.Content = Properties.Resources.GetMoreData;
            btnCopy.Content = Properties.Resources.Copy;
            if (false == _hideArchiveFuncionality)
            {
                btnViewArchive.Content = Properties.Resources.Archive_View;
                btnCloseArchive.Content = Properties.Resources.Archive_CloseArchive;
            }

            LabelDateTime.Content = Properties.Resources.Date_Time2 + ":";
            LabelUser.Content = Properties.Resources.User2 + ":";
            LabelComputerName.Content = Properties.Resources.Computer + ":";
            LabelPatientNo.Content = Properties.Resources.PatientNo2 + ":";
            LabelPatientFirstName.Content = Properties.Resources.PatientFirstName2 + ":";
            LabelPatientMiddleName.Content = Properties.Resources.PatientMaidenName + ":";
            LabelPatientLastName.Content = Properties.Resources.PatientLastName2 + ":";
            LabelActivity.Content = Properties.Resources.Activity2 + ":";
            LabelNoahVersion.Content = Properties.Resources.NoahVersion + ":";
            LabelNotes.Content = Properties.Resources.Notes2 + ":";

            cmbActivity.Style = new Style();
            ColumnHeaderActivity.Column.Width = 90;
            _recordsOf = Properties.Resources.RecordsOf;
            _doYouWantToExportAllText = Properties.Resources.DoYouWantToExportAll;
            grdLog.Columns[6].Width = 90;
            grdLog.Columns[0].Width = 110;
            SortColumns(ColumnHeaderDateTime);

            btnRefresh.Content = Properties.Resources.Refresh;
            btnExport.Content = Properties.Resources.Export;
            btnViewArchive.Content = Properties.Resources.ViewArchived;
            btnCloseArchive.Content = Properties.Resources.CloseArchive;
            btnViewArchive.Visibility = Visibility.Hidden;
            btnCloseArchive.Visibility = Visibility.Hidden;

            LabelPatientMiddleName.Content = Properties.Resources.PatientMaidenName + ":";

            TextBoxbtnGetMoreData.Text = Properties.Resources.ToolTipGetMoreData;
            TextBoxbtnCopy.Text = Properties.Resources.ToolTipCopy;
            TextBoxbtnExport.Text = Properties.Resources.ToolTipExport;
            TextBoxbtnRefresh.Text = Properties.Resources.ToolTipRefresh;
            TextBoxbtnViewArchive.Text = Properties.Resources.ToolTipViewArchive;
            TextBoxbtnCloseArchive.Text = Properties.Resources.ToolTipCloseArchive;
        }

        private void Enable_DisableControls(bool flag)
        {
            if (flag == false)
                this.lstLog.Background = System.Windows.Media.Brushes.DarkGray;
            else
                this.lstLog.Background = System.Windows.Media.Brushes.Transparent;
            this.cmbActivity.IsEnabled = flag;
            this.cmbComputerName.IsEnabled = flag;
            this.cmbNoahVersion.IsEnabled = flag;
            this.cmbPatientFirstName.IsEnabled = flag;
            this.cmbPatientLastName.IsEnabled = flag;
            this.cmbPatientMiddleName.IsEnabled = flag;
            this.cmbPatientNo.IsEnabled = flag;
            this.cmbUser.IsEnabled = flag;

            this.btnDateRange.IsEnabled = flag;
            this.btnCopy.IsEnabled = flag;
            this.btnExport.IsEnabled = flag;
            this.btnRefresh.IsEnabled = flag;
            this.btnViewArchive.IsEnabled = flag;
            this.btnCloseArchive.IsEnabled = flag;

            if (false == _hideArchiveFuncionality)
            {
                this.btnViewArchive.Visibility = System.Windows.Visibility.Visible;
                this.TextBoxbtnViewArchive.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void NoahClientConnect()
        {
            try
            {
                _noahClient = Noah.ClientIF.NoahClientUtils.GetNoahClient();
            }
            catch (Exception ex)
            {
                // Without the NOAH client the view stays empty; the log reader gives up.
                _log.Error("ActivityLogViewControl.NoahClientConnect", ex);
                return;
            }

            if (0 > _noahClient?.State.LoginReturnMessage[0])
            {
                ShowErrorMsg(_noahClient.State.LoginReturnMessage[0] + ";1");
                return;
            }
        }

        private string GetText(string ResID)
        {
            return Properties.Resources.ResourceManager.GetString(ResID);
        }

        private void ShowMsg(string ResID, MessageBoxButton MsgBut = MessageBoxButton.OK, MessageBoxImage MsgImage = MessageBoxImage.Asterisk)
        {
            MessageBox.Show(GetText(ResID), "", MsgBut, MsgImage);
        }

        public void ShowErrorMsg(string ResID)
        {
            ShowMsg(ResID, MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        public void ShowErrorMsg(string ResID, params object[] VarMsg)
        {
            MessageBox.Show(_noahClient.State.LoginReturnMessage[0] + ";1");
        }

        /// <summary>
        /// Fills log collection with all the relevant data
        /// </summary>
        private void StartFillLog(bool getMoreData = false, int getMoreDataMax = 25000)
        {
            Thread t = new Thread(() => FillLog(getMoreData, getMoreDataMax));
            t.Start();
        }


        private void FillLog(bool getMoreData = false, int getMoreDataMax = 25000)
        {
            lock (_recordsLock)
            {
                if (_fillLogRunning)
                {
                    _log.Debug("Fill log is Already running. skip.");
                    return;
                }
                _fillLogRunning = true;
            }

            int numberOfLines = 0;

            try
            {
                this._noahClient.EnableCurrentThreadTimeout = false;

                _log.Debug("Filtering again.. this is expensive.");

                DateTime start = DateTime.UtcNow;

                string line;
                DateTime lastDate;

                int recordIndex = 1;
                int filterNumber = 0;

                if (_records.Count > 0)
                    filterNumber = _records.Count;

                var eof = false;

                var screenRecordsToReadFrom = 0;
                this.Dispatcher.Invoke(new Action(() => { screenRecordsToReadFrom = _records.Count; }));
                var take = (getMoreData ? _maxRecGetMoreData : _maxRecordsPerPage);

                for (var i = screenRecordsToReadFrom;
                    !eof && ((i - screenRecordsToReadFrom) < take || take == 0);
                    i++)
                {
                    if (take > 0 && (i - screenRecordsToReadFrom) >= take)
                        break;
                    
                    line = this._noahClient.GetLogUtilizationRecord(i);

                    if (line == null) //< -- return null or empty.
                    {
                        eof = true;
                        break;
                    }

                    if (numberOfLines + filterNumber >= _maxRecordToRead)
                        break;

                    if (line.Trim() == "") // empty lines do not need to be shown.
                        continue;

                    if (line.StartsWith("#")) //skip comments
                        continue;

                    numberOfLines++;
                    LogRecData rec = LogRecData.Parse(line, recordIndex);
                    if (rec == null)
                        continue;

                    lastDate = rec.DateTime;
                    recordIndex++;

                    lock (_recordsLock)
                    {
                        // fetch only the records that havent already been read to prevent duplicates
                        if (!getMoreData
                            || (getMoreData &&
                                (_records.Count == 0 || lastDate < _records[_records.Count - 1].DateTime)))
                        {
                            _records.Add(rec);
                        }

                        if (_records.Count == screenRecordsToReadFrom + getMoreDataMax)
                            break;
                    }

                    // stop reading when the maximum number of records is reached
                    if (numberOfLines + filterNumber >= _maxRecordToRead)
                        break;
                }

                DateTime end = DateTime.UtcNow;
                string time = (end - start).ToString();
                _log.Debug("The log took " + time);

                _log.Debug("_records.Count() --> " + _records.Count());
            }
            catch (ThreadAbortException ex)
            {
                _log.Debug("ThreadAbortException caught" + ex.Message);
            }
            catch (Exception ex)
            {
                // A failing read ends it here; the worker thread must not take the console down.
                _log.Error("ActivityLogViewControl.FillLog", ex);
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_records.Count > 0)
                {
                    this.FillFilterLists();
                    _fillInMoreData = true;
                    this.ShowLogDataSortedFiltered("");
                }
                btnExport.Content = Properties.Resources.Export;
                this.Enable_DisableControls(true);
            }));
            _fillLogRunning = false;
        }
        private void AddActivityLog(string logType, DateTime firstDate, DateTime lastDate, string filename = "", int numberOfRecords = 0)
        {
                // Log the reading of this log
                BusinessAPI.ActInfPhaLog actlog = new BusinessAPI.ActInfPhaLog();

                if (_businessApi != null)
                {
                        actlog.ComputerName = Environment.MachineName;
                        actlog.Activity = logType;
                        actlog.Notes = logType + " " + numberOfRecords + " records (filename: " + filename + ")";

                        _businessApi.ActInfPhaLogAdd(actlog);
                }
            }

        public static void InitializeBusinessApi()
        {
            try
            {
                _businessApi = new BusinessAPI.BusinessAPI();
                _businessApi.Initialize(null, NoahAppType.NoahConsoleOptional);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private static void CloseBusinessApiConnection()
        {
            try
            {
                if (_businessApi != null)
                {
                    _businessApi.CloseConnection();
                    _businessApi = null;

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Method resets (clears) the current log, with the given parameters in the UI and fills it in again.
        /// </summary>
        private void ResetLog()
        {
            _log.Info("ActivityLogViewControl.ResetLog");

            lock (_recordsLock)
                _records = new List<LogRecData>();

            FillLog();
        }

        /// <summary>
        /// Method fills the filter lists with the distinct values of the records.
        /// </summary>
        private void FillFilterLists()
        {
            _log.Info("ActivityLogViewControl.FillFilterLists");

            _usersFilterList = new List<string>();
            _computerNameFilterList = new List<string>();
            _patientsNoFilterList = new List<string>();
            _activitysFilterList = new List<string>();
            _patientsFirstNameFilterList = new List<string>();
            _patientsMiddleNameFilterList = new List<string>();
            _patientsLastNameFilterList = new List<string>();
            _noahVersionFilterList = new List<string>();

            lock (_recordsLock)
            {
                foreach (var data in _records.Select(r => r.User).Distinct().Where(i => i != null))
                    _usersFilterList.Add(data);

                foreach (var data in _records.Select(r => r.ComputerName).Distinct().Where(i => i != null))
                    _computerNameFilterList.Add(data);

                foreach (var data in _records.Select(r => r.PatientNo).Distinct().Where(i => i != null))
                    _patientsNoFilterList.Add(data);

                foreach (var data in _records.Select(r => r.Activity).Distinct().Where(i => i != null))
                    _activitysFilterList.Add(data);

                foreach (var data in _records.Select(r => r.PatientFirstName).Distinct().Where(i => i != null))
                    _patientsFirstNameFilterList.Add(data);

                foreach (var data in _records.Select(r => r.PatientMiddleName).Distinct().Where(i => i != null))
                    _patientsMiddleNameFilterList.Add(data);

                foreach (var data in _records.Select(r => r.PatientLastName).Distinct().Where(i => i != null))
                    _patientsLastNameFilterList.Add(data);

                foreach (var data in _records.Select(r => r.NoahVersion).Distinct().Where(i => i != null))
                    _noahVersionFilterList.Add(data);
            }

            this.cmbUser.ItemsSource = _usersFilterList;
            this.cmbComputerName.ItemsSource = _computerNameFilterList;
            this.cmbPatientNo.ItemsSource = _patientsNoFilterList;
            this.cmbActivity.ItemsSource = _activitysFilterList;
            this.cmbPatientFirstName.ItemsSource = _patientsFirstNameFilterList;
            this.cmbPatientMiddleName.ItemsSource = _patientsMiddleNameFilterList;
            this.cmbPatientLastName.ItemsSource = _patientsLastNameFilterList;
            this.cmbNoahVersion.ItemsSource = _noahVersionFilterList;
        }

        private FilterData GetCurrentFilter()
        {
            FilterData filterData = new FilterData();

            filterData.User = this.cmbUser.Text;
            filterData.ComputerName = this.cmbComputerName.Text;
            filterData.PatientNo = this.cmbPatientNo.Text;
            filterData.Activity = this.cmbActivity.Text;
            filterData.PatientFirstName = this.cmbPatientFirstName.Text;
            filterData.PatientMiddleName = this.cmbPatientMiddleName.Text;
            filterData.PatientLastName = this.cmbPatientLastName.Text;
            filterData.NoahVersion = this.cmbNoahVersion.Text;
            filterData.Note = this.cmbNotes.Text;

            filterData.AllDates = this._fromDate == null && this._toDateTime == null;

            filterData.From = this._fromDate;
            filterData.To = this._toDateTime;
            return filterData;
        }

        private void SetDatePickerDates()
        {
            // DateRange
            if (this.CurrentFilter.From != null)
            {
                DateTime temp = (DateTime)this.CurrentFilter.From;
                this._fromDate = new DateTime(temp.Year, temp.Month, temp.Day);
            }

            if (this.CurrentFilter.To != null)
            {
                DateTime temp = (DateTime)this.CurrentFilter.To;
                this._toDateTime = new DateTime(temp.Year, temp.Month, temp.Day);
            }
        }

        private bool CompareDates(DateTime? dateTime, DateTime? filterDataDateTime)
        {
            //if first date is null and the other isnt, return false
            if (dateTime == null ^ filterDataDateTime == null)
                return false;

            //if both null, return true
            if (dateTime == null && filterDataDateTime == null)
                return true;

            DateTime firstDateTime = (DateTime)dateTime;
            DateTime secondDateTime = (DateTime)filterDataDateTime;

            if (firstDateTime.Year != secondDateTime.Year)
                return false;
            if (firstDateTime.Month != secondDateTime.Month)
                return false;
            if (firstDateTime.Day != secondDateTime.Day)
                return false;

            return true;
        }


        private void btnApplyDateRangeFilter_Click(object sender, RoutedEventArgs e)
        {
            logFilter.User = this.cmbUser.Text;
            logFilter.ComputerName = this.cmbComputerName.Text;
            logFilter.PatientNo = this.cmbPatientNo.Text;
            logFilter.Activity = this.cmbActivity.Text;
            logFilter.PatientFirstName = this.cmbPatientFirstName.Text;
            logFilter.PatientMiddleName = this.cmbPatientMiddleName.Text;
            logFilter.PatientLastName = this.cmbPatientLastName.Text;
            logFilter.NoahVersion = this.cmbNoahVersion.Text;
            logFilter.Note = this.cmbNotes.Text;
            logFilter.FromDate = this._fromDate;
            logFilter.ToDate = this._toDateTime;

            ShowLogDataSortedFiltered("");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CallingWindow = Window.GetWindow(this);
            this.CallingWindow.Close();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            ResetLog();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The fields are separated with tabs, so that the data can be pasted directly into Excel.
            var itemsSource = this.lstLog.ItemsSource as IEnumerable<LogRecData>;

            if (itemsSource == null)
                return;
            if (itemsSource.Count() == 0)
                return;


            string recordClipboard = "date_time\tuser\tcomputer_name\tpatient_no\tpatient_first_name\tpatient_middle_name\tpatient_last_name\tactivity\tnoah_version\tnotes\tnotes2\n";
            foreach (var g in itemsSource)
                recordClipboard += g.DateTime.ToString("MM/dd/yy h:mm tt", CultureInfo.InvariantCulture)
                + "\t" + g.User
                + "\t" + g.ComputerName
                + "\t" + g.PatientNo
                + "\t" + g.PatientFirstName
                + "\t" + g.PatientMiddleName
                + "\t" + g.PatientLastName
                + "\t" + g.Activity
                + "\t" + g.NoahVersion
                + "\t" + g.Notes
                + "\t" + g.Notes2
                + "\n";


            var thread = new Thread(() => Clipboard.SetText(recordClipboard));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            btnExport.Content = Properties.Resources.awaitMsgText;
            const string SEP = ";";
            const string DOUBLE_Q = "\"";
            string recordClipboard = "date_time" + SEP + "user" + SEP + "computer_name" + SEP + "patient_no" + SEP +
                                "patient_first_name" + SEP + "patient_middle_name" + SEP + "patient_last_name" + SEP + "activity" + SEP +
                                "noah_version" + SEP + "notes" + SEP + "notes2" + SEP + "\n";

            foreach (LogRecData g in _filterSortedRecords)
            {
                if (g.User != null && g.User.Contains("\\"))
                {
                    g.User = g.User.Replace("\\", "\\" + "");
                }
                if (g.PatientNo != null && g.PatientNo.Contains("\\"))
                {
                    g.PatientNo = g.PatientNo.Replace("\\", "\\" + "");
                }
                if (g.PatientFirstName != null && g.PatientFirstName.Contains("\\"))
                {
                    g.PatientFirstName = g.PatientFirstName.Replace("\\", "\\" + "");
                }
                if (g.PatientMiddleName != null && g.PatientMiddleName.Contains("\\"))
                {
                    g.PatientMiddleName = g.PatientMiddleName.Replace("\\", "\\" + "");
                }
                if (g.PatientLastName != null && g.PatientLastName.Contains("\\"))
                {
                    g.PatientLastName = g.PatientLastName.Replace("\\", "\\" + "");
                }

                recordClipboard += g.DateTime.ToString("MM/dd/yy h:mm tt", CultureInfo.InvariantCulture)
                                     + SEP + DOUBLE_Q + g.User + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.ComputerName + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.PatientNo + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.PatientFirstName + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.PatientMiddleName + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.PatientLastName + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.Activity + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.NoahVersion + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.Notes + DOUBLE_Q
                                     + SEP + DOUBLE_Q + g.Notes2 + DOUBLE_Q
                                     + "\n";
            }

            Microsoft.Win32.SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = "txt";
            dialog.AddExtension = true;
            DateTime now = DateTime.Now;
            dialog.FileName = "ActivityLogExport_" + now.Year + now.Month + now.Day + ".txt";

            var resultFlag = dialog.ShowDialog();
            if (resultFlag == true)
            {
                StreamWriter writer = new StreamWriter(dialog.OpenFile()) { AutoFlush = false };
                writer.Write(recordClipboard);
                writer.Close();
            }

            btnExport.Content = Properties.Resources.Export;
        }

        private void btnDateRange_Click(object sender, RoutedEventArgs e)
        {
            if (_ppDateRange == null)
            {
                _ppDateRange = new Popup();
                _ppDateRange.StaysOpen = false;
                _ppDateRange.Placement = PlacementMode.Bottom;
            }

            if (_ppDateRange.IsOpen)
                _ppDateRange.IsOpen = false;
            else
            {
                _ppDateRange.IsOpen = true;
                _ppDateRange.PlacementTarget = btnDateRange;
            }

            this.SetDatePickerDates();

            _ppDateRange.Child = (UIElement)this.FindResource("grdDateRange");
        }

        private void cmbFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            var cmb = sender as ComboBox;

            if (cmb == null)
                return;

            var tag = cmb.Tag as string;

            switch (tag)
            {
                case "cmbUser":
                    logFilter.User = this.cmbUser.Text;
                    break;
                case "cmbComputerName":
                    logFilter.ComputerName = this.cmbComputerName.Text;
                    break;
                case "cmbPatientNo":
                    logFilter.PatientNo = this.cmbPatientNo.Text;
                    break;
                case "cmbActivity":
                    logFilter.Activity = this.cmbActivity.Text;
                    break;
                case "cmbPatientFirstName":
                    logFilter.PatientFirstName = this.cmbPatientFirstName.Text;
                    break;
                case "cmbPatientMiddleName":
                    logFilter.PatientMiddleName = this.cmbPatientMiddleName.Text;
                    break;
                case "cmbPatientLastName":
                    logFilter.PatientLastName = this.cmbPatientLastName.Text;
                    break;
                case "cmbNoahVersion":
                    logFilter.NoahVersion = this.cmbNoahVersion.Text;
                    break;
                case "cmbNotes":
                    logFilter.Note = this.cmbNotes.Text;
                    break;
            }

            _getMoreData = Properties.Resources.GetMoreData;
            btnGetMoreData.Content = _getMoreData;

#if HIDE_RECORD_LIMIT
            if (logFilter.IsEmptyFilter())
            {
                ResetLog();
            }
#else
            if (logFilter.IsEmptyFilter())
            {
                ResetLog();
                lock (_recordsLock)
                {
                    logFilter.ActivityCount = _records.Where(x => x.Activity != null && !x.Activity.Contains("View Log View")).Select(x => x.Activity).Distinct().Count();
                    logFilter.ComputerNameCount = _records.Where(x => !string.IsNullOrEmpty(x.ComputerName)).Select(x => x.ComputerName).Distinct().Count();
                    logFilter.NoahVersionCount = _records.Where(x => !string.IsNullOrEmpty(x.NoahVersion)).Select(x => x.NoahVersion).Distinct().Count();
                    logFilter.PatientFirstNameCount = _records.Where(x => !string.IsNullOrEmpty(x.PatientFirstName)).Select(x => x.PatientFirstName).Distinct().Count();
                    logFilter.PatientNoCount = _records.Where(x => !string.IsNullOrEmpty(x.PatientNo) && x.PatientNo != "0").Select(x => x.PatientNo).Distinct().Count();
                    logFilter.PatientLastNameCount = _records.Where(x => !string.IsNullOrEmpty(x.PatientLastName)).Select(x => x.PatientLastName).Distinct().Count();
                    logFilter.PatientMiddleNameCount = _records.Where(x => !string.IsNullOrEmpty(x.PatientMiddleName)).Select(x => x.PatientMiddleName).Distinct().Count();
                    logFilter.UserCount = _records.Where(x => !string.IsNullOrEmpty(x.User)).Select(x => x.User).Distinct().Count();
                }
            }
#endif
            ShowLogDataSortedFiltered(e.OriginalSource as string);
        }

        private void rbCustom_Checked(object sender, RoutedEventArgs e)
        {
            this._fromDate = new DateTime(DateTime.UtcNow.Year
                , DateTime.UtcNow.Month
                , DateTime.UtcNow.Day
                , 0
                , 0
                , 0
                , DateTimeKind.Local);
            this._toDateTime = new DateTime(DateTime.UtcNow.Year
                , DateTime.UtcNow.Month
                , DateTime.UtcNow.Day
                , 23
                , 59
                , 59
                , DateTimeKind.Local);
        }

        private void dtDatePickerFrom_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
                this._fromDate = datePicker.SelectedDate;

            if (this._fromDate != null && this._fromDate == this._toDateTime)
                this._toDateTime = this._toDateTime.Value.AddDays(1);
        }

        private void FillInMoreDataInComboBox()
        {
            this.Dispatcher.Invoke(new Action(this.FillFilterLists));
        }

        private void ShowLogDataSortedFiltered(string columnTag)
        {
            lock (_recordsLock)
            {
                _filterSortedRecords = new ObservableCollection<LogRecData>(_records);

                if (!logFilter.IsEmptyFilter())
                    _filterSortedRecords = new ObservableCollection<LogRecData>(_records.Where(logFilter.Matches));
            }

#if HIDE_RECORD_LIMIT
            lstLog.ItemsSource = _filterSortedRecords;
            if (null != _filterSortedRecords && _filterSortedRecords.Count > 0)
            {
                lstLog.Items.Refresh();
            }
#else
            lstLog.ItemsSource = _filterSortedRecords;
            if (null != _filterSortedRecords && _filterSortedRecords.Count > 0)
            {
                double itemIndex = Convert.ToDouble(this.PageNumber * (_maxRecordsPerPage / 10));

                if (columnTag != null)
                    itemIndex = 0;

                itemIndex = itemIndex < this.lstLog.Items.Count ? itemIndex : this.lstLog.Items.Count - 1;
                object item = this.lstLog.Items[(int)itemIndex];
                this.lstLog.SelectedItem = item;
                this.lstLog.Items.Refresh();
                this.lstLog.ScrollIntoView(item);
            }
#endif
        }

        /// <summary>
        /// Sorts the log list by the given column.
        /// </summary>
        private void SortColumns(GridViewColumnHeader column)
        {
            if (column == null)
                return;

            string columnTag = column.Column.DisplayMemberBinding as Binding == null ?
                column.Column.Header.ToString() : ((Binding)column.Column.DisplayMemberBinding).Path.Path;

            this.lstLog.Items.SortDescriptions.Insert(0, new SortDescription(columnTag, _listSortDirection));

            for (int i = 1; i < this.lstLog.Items.SortDescriptions.Count; i++)
            {
                if (this.lstLog.Items.SortDescriptions[i].PropertyName == columnTag)
                    this.lstLog.Items.SortDescriptions.RemoveAt(i);
            }

            this.lstLog.Items.Refresh();
        }

        private void SortClick(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader column = sender as GridViewColumnHeader;

                string columnTag = column.Column.DisplayMemberBinding as Binding == null ?
                    column.Column.Header.ToString() : ((Binding)column.Column.DisplayMemberBinding).Path.Path;

                _listSortField = columnTag;
                _listSortDirection = _listSortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                _curSortCol = column;
                SortColumns(column);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Noah");
            }

        }

        private void lstLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lstLog.SelectedValue is LogRecData logRecData && !string.IsNullOrEmpty(logRecData.Notes2))
            {
                var notes = logRecData.Notes2.Split('|');
                var details = "";
                foreach (var note in notes.Where(x => x.Trim() != string.Empty))
                    details += note + "\n";

                this.lstLog.ToolTip = details;
            }
            else
            {
                this.lstLog.ToolTip = null;
            }
        }

        private void FilterComboBox_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;

            ShowLogDataSortedFiltered(combo.Tag as string);

            if (combo.IsDropDownOpen == false)
            {
                if (combo.Tag as string == "cmbUser")
                    FillInMoreDataInComboBox();
                combo.IsDropDownOpen = true;

                TextBox textBox = (TextBox)combo.Template.FindName("PART_EditableTextBox", combo);
                textBox.Focus();
                textBox.SelectAll();

                e.Handled = true;
            }
        }

        private void BtnViewArchive_OnClick(object sender, RoutedEventArgs e)
        {
            this.InitArchiveList();

            // the archive is chosen in the picker; its name gives the dates it holds
            ArchivedFilesWindow picker = new ArchivedFilesWindow(this.ArchivedFilesList, _log) { Owner = Window.GetWindow(this) };
            if (picker.ShowDialog() != true)
                return;
            this.SelectedArchive = picker.SelectedFile;
            this.SelectedArchiveNumber = picker.SelectedFileNumber;
            ArchivedFile archive = this.ArchivedFilesList[this.SelectedArchiveNumber - 1];
            this._archiveFromDate = archive.FromDate;
            this._archiveToDate = archive.ToDate;

            // get the contents of the log file
            string[] lines = this._noahClient.ReadFileFromServer(this.SelectedArchive, this.SelectedArchiveNumber) ?? new string[0];
            int numberOfRecords;
            lock (_recordsLock)
            {
                _records = lines.Select((line, i) => LogRecData.Parse(line, i + 1)).Where(r => r != null).ToList();
                numberOfRecords = archive.NumberOfRecords = _records.Count;

                this.lstLog.ItemsSource = _records;
            }
            this.btnCloseArchive.Visibility = Visibility.Visible;

            SortColumns(ColumnHeaderDateTime);
            this.ShowLogDataSortedFiltered(e.OriginalSource as string);

            _getMoreData = Properties.Resources.NextPage;
            this.btnGetMoreData.Content = _getMoreData;

            this.grdLog.Columns.Clear();
            Activity.Lib.SetLogViewGridColumns(this.grdLog, ref _listSortDirection, ref _listSortField, ref _curSortCol);

            // pass all the data saying which log viewer and file we have chosen
            // so we can keep track of log utilization
            AddActivityLog("View Archived File", this._archiveFromDate, this._archiveToDate, this.SelectedArchive, numberOfRecords);

            btnDateRange.Content = this._archiveFromDate.ToString("MM/dd/yy") == this._archiveToDate.ToString("MM/dd/yy")
                ? this._archiveFromDate.ToString("MM/dd/yy")
                : this._archiveFromDate.ToString("MM/dd/yy") + " – " + this._archiveToDate.ToString("MM/dd/yy");

            MessageBox.Show(numberOfRecords + " " + this._recordsOf + " " + this._archiveFromDate.ToString("MMM") + " " + this._archiveFromDate.ToString("yyyy"),
                Properties.Resources.Export);
        }

        /// <summary>
        /// The archive files the server lists, in its order; returns the records they are known to
        /// hold.
        /// </summary>
        private int InitArchiveList()
        {
            this._archivedFilesList = new List<ArchivedFile>();

            string[] fileList = this._noahClient.GetLogUtilizationFileList() ?? new string[0];
            foreach (string f in fileList)
                this._archivedFilesList.Add(new ArchivedFile(f));

            int numberOfRecords = this._archivedFilesList.Sum(n => n.NumberOfRecords);
            this.ArchivedFilesList = this._archivedFilesList;

            return numberOfRecords;
        }

        /// <summary>
        /// Moves paging one page back.
        /// </summary>
        private void ButtonPagingLeft_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.PageNumber > 0)
            {
                this.PageNumber--;

                var itemsSource = this.lstLog.ItemsSource as IEnumerable<LogRecData>;

                if (itemsSource != null)
                    this.LabelPagingState.Content =
                        (_maxRecordsPerPage * PageNumber == 0 ? _maxRecordsPerPage : (_maxRecordsPerPage * PageNumber))
                        + " / " + _filterSortedRecords.Count();

                ShowLogDataSortedFiltered("");
            }
        }

        /// <summary>
        /// Moves paging one page forward.
        /// </summary>
        private void ButtonPagingRight_OnClick(object sender, RoutedEventArgs e)
        {
            if (_filterSortedRecords.Count > _maxRecordsPerPage)
            {
                this.PageNumber++;

                LabelPagingState.Content = ((this.PageNumber * _maxRecordsPerPage) + _maxRecordsPerPage) + " / " + _filterSortedRecords.Count();

                ShowLogDataSortedFiltered("");
            }
        }

        /// <summary>
        /// Loads more records.
        /// </summary>
        private void BtnGetMoreData_OnClick(object sender, RoutedEventArgs e)
        {

#if HIDE_RECORD_LIMIT
            lock (_recordsLock)
                _records.Clear();
            StartFillLog(getMoreData: false, getMoreDataMax: _maxRecGetMoreData);
#else
            if (_getMoreData == Properties.Resources.GetMoreData)
            {
                StartFillLog(getMoreData: true, getMoreDataMax: _maxRecGetMoreData);
                btnGetMoreData.Content = Properties.Resources.GettingMoreData;
            }

            else
            {
                lock (_recordsLock)
                    _records.Clear();
                StartFillLog();

                _getMoreData = Properties.Resources.GetMoreData;
                this.PageNumber = 0;
                btnGetMoreData.Content = Properties.Resources.GettingMoreData;
            }
#endif
        }

        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the grid except for the space kept free beside and below it.
            this.ListHeightAct = (int)Math.Max(0, this.MainGridAct.ActualHeight - this.ExtraHSpaceSizeChangedGrid.ActualHeight);
            this.ListWidthAct = (int)Math.Max(0, this.MainGridAct.ActualWidth - this.ExtraWSpaceSizeChangedGrid.ActualWidth);
        }

        private void BtnCloseArchive_OnClick(object sender, RoutedEventArgs e)
        {
            this.btnCloseArchive.Visibility = Visibility.Hidden;

            this.LabelPagingState.Content = "0..100 " + _recordsOf;

            _getMoreData = Properties.Resources.GetMoreData;
            this.btnGetMoreData.Content = _getMoreData;

            ResetLog();

            SortColumns(ColumnHeaderDateTime);
            this.ShowLogDataSortedFiltered("");

            this.btnDateRange.Content = Properties.Resources.All;

            AddActivityLog("Close Archived File", this._archiveFromDate, this._archiveToDate, this.SelectedArchive);

            this.grdLog.Columns.Clear();
            Activity.Lib.SetLogViewGridColumns(this.grdLog, ref _listSortDirection, ref _listSortField, ref _curSortCol);

            this.StackPanelPaging.Visibility = Visibility.Visible;
        }
    }
}
