using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using log4net;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Interaction logic for ArchivedFilesWindow.xaml
    /// </summary>
    public partial class ArchivedFilesWindow : Window
    {
        private ILog _log;
        private String _selectedFile;
        /// <summary>
        /// Defaults to -1 until a file is chosen. A successful Select stores the position starting
        /// at 1, so 0 never occurs.
        /// </summary>
        private static readonly DependencyProperty _selectedFileNumberProperty = DependencyProperty.Register("SelectedFileNumber", typeof(int), typeof(ArchivedFilesWindow), new PropertyMetadata(-1));
        private List<ArchivedFile> _archivedFilesList;
        public string SelectedFile
        {
            get
            {
                return _selectedFile;
            }

            set
            {
                _selectedFile = value;
            }
        }

        public List<ArchivedFile> ArchivedFilesList
        {
            get
            {
                return _archivedFilesList;
            }

            set
            {
                _archivedFilesList = value;
            }
        }

        public int SelectedFileNumber
        {
            get
            {
                return (int)GetValue(_selectedFileNumberProperty);
            }
            set
            {
                SetValue(_selectedFileNumberProperty, value);
            }
        }

        /// <summary>
        /// The list passed in is used directly, not copied. The ListView binds to it through
        /// ArchivedFilesList, and the selected index is used to look into this same list.
        /// </summary>
        public ArchivedFilesWindow(List<ArchivedFile> archivedFilesList, ILog log)
        {
            InitializeComponent();
            _archivedFilesList = archivedFilesList;
            _log = log;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The location is set while the window loads rather than in XAML. Focus goes to Cancel
            // so that pressing Enter does not select a file by accident.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ButtonCancel.Focus();
        }

        private void ButtonSelect_OnClick(object sender, RoutedEventArgs e)
        {
            var _selectedFileIndex = ListViewArchiveFiles.SelectedIndex;
            // With nothing selected, the dialog shows an error and stays open, and DialogResult is
            // left unset.
            if(_selectedFileIndex == -1)
            {
                ShowErrorMsg("P48321");
                return;
            }
            // This assumes the ListView's order matches _archivedFilesList. That holds because the
            // ItemsSource is bound to this same list.
            _selectedFile = _archivedFilesList[_selectedFileIndex].ArchivedFileLocation;
            // Stored starting at 1: the first row gives 1.
            SelectedFileNumber = _selectedFileIndex + 1;
            // Setting DialogResult closes a window opened with ShowDialog. It throws if the window
            // was opened with Show.
            this.DialogResult = true;
            Close();
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// Uses this Window's reference to CNoahConsoleLib.NoahResourceMgrClass to return The string
        /// for a Message box.
        /// </summary>
        /// <param name="ResID">Resouce ID</param>
        /// <returns>A string containing the text for the passed Resource ID.</returns>
        private string GetText(string ResID)
        {
            string tempstr = HIPAALogPlugIn._myAfx.GetMessageString(ResID);
            int lastwords;
            // Message strings may carry a {WAIT} marker. The marker and everything after it are
            // dropped before display. Without a marker the text is returned whole.
            lastwords = tempstr.IndexOf("{WAIT}");//remove {WAIT} and what follows it
            if (lastwords >= 0)
            {
                tempstr = tempstr.Substring(0, lastwords);
            }
            return tempstr;
        }

        /// <summary>
        /// Displays a MessageBox with the given buttons and header image.
        /// </summary>
        /// <param name="ResID">Resource ID</param>
        /// <param name="MsgBut">The Buttons to display</param>
        /// <param name="MsgImage">The Header Imabge to display</param>
        private void ShowMsg(string ResID, MessageBoxButton MsgBut = MessageBoxButton.OK, MessageBoxImage MsgImage = MessageBoxImage.Asterisk)
        {
            HIPAALogPlugIn._myAfx.ShowMessageBox(GetText(ResID), Properties.Resources.WndCaption, MsgBut, MsgImage);
        }

        /// <summary>
        /// Displays a MessageBox with the Error Header and OK button.
        /// </summary>
        /// <param name="ResID">Resource ID</param>
        public void ShowErrorMsg(string ResID)
        {
            ShowMsg(ResID, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Displays a MessageBox with the Error Header and OK button.
        /// </summary>
        /// <param name="ResID">Resource ID</param>
        /// <param name="VarMsg">Parameters for C# resource</param>
        public void ShowErrorMsg(string ResID, params Object[] VarMsg)
        {
            // VarMsg fills the {n} placeholders in the message text. If the text has more
            // placeholders than arguments, String.Format throws a FormatException.
            HIPAALogPlugIn._myAfx.ShowMessageBox(String.Format(GetText(ResID), VarMsg), Properties.Resources.WndCaption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

}
