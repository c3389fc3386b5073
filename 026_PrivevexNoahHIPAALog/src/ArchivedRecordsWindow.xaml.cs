/*
 * Shows archived records in a window. The caller sets SelectedFile, SelectedArchiveNumber and
 * ArchivedFilesList after construction and before the window loads. Window_Loaded then copies them
 * into the embedded ActivityLogViewControlInWin control and asks it to show the archived records.
 * The logger passed to the constructor receives any exception raised while loading, which is
 * logged and not rethrown.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Reflection;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Interaction logic for ArchivedRecordsWindow.xaml
    /// </summary>
    public partial class ArchivedRecordsWindow : Window
    {
        #region -- Variables --
        private ILog _log = null;
        #endregion

        #region -- Properties --
        public string SelectedFile
        {
            get { return _selectedFile; }
            set { _selectedFile = value; }
        }

        public int SelectedArchiveNumber
        {
            get { return _selectedArchiveNumber; }
            set { _selectedArchiveNumber = value; }
        }

        public List<ArchivedFile> ArchivedFilesList
        {
            get { return _archivedFilesList; }
            set { _archivedFilesList = value; }
        }

        private string _selectedFile = null;

        private int _selectedArchiveNumber = 0;

        private List<ArchivedFile> _archivedFilesList = null;
        #endregion

        public ArchivedRecordsWindow(ILog log)
        {
            this._log = log;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Version.ToString gives all four parts, so the header reads like "HIPAALog
                // v.1.2.0.0".
                this.TextBlockNoahHeader.Text = "HIPAALog v." + Assembly.GetExecutingAssembly().GetName().Version;

                // init runs first with the looked-up text and archive number, and the file list
                // and file name are assigned after it, just before showArchivedRecords.
                this.ActivityLogViewControlInWin.init(this.GetText("当地时间"), this.SelectedArchiveNumber);
                this.ActivityLogViewControlInWin.ArchivedFilesList = this.ArchivedFilesList;          
                this.ActivityLogViewControlInWin.FileNameToOpen = this.SelectedFile;
                this.ActivityLogViewControlInWin.showArchivedRecords();
            }
            catch (Exception ex)
            {
                this._log.Error("FileArkivWindow::Window_Loaded()", ex);
            }
        }

        private string GetText(string ResID)
        {
            try
            {
                // FindResource throws when the key is not found, and the cast throws when the
                // resource is not a string. Either failure returns the placeholder text, so
                // loading goes on.
                return (string)this.FindResource(ResID);
            }
            catch
            {
                return "(resource missing)";
            }
        }
    }
}
