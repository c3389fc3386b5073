using System.Windows.Controls;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using log4net;
using NOAHConsoleLib.Common;
using System.Windows;
using System.IO;
using System.Collections.Generic;
using System.Windows.Documents;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    using System.Windows;
    using System.Windows.Controls;
    using System.IO;
    using System.Windows.Threading;

    /// <summary>
    /// Class for Log Viewing
    /// </summary>
    public partial class logViewerGUI : Window
    {

        /// <summary>
        /// Start as empty arrays, so readers never see null before logs are picked.
        /// </summary>
        public string[] contentFilePaths = new string[] { };

        public string[] contentFileNames = new string []{};

        public logViewerGUI()
        {

            InitializeComponent();

        }

        /// <summary>
        /// Button event to select logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectLogs_Click(object sender, RoutedEventArgs e)
        {
            //Get log dirs
            gatherAndZip gather = new gatherAndZip();
            gather.GatherLogFolders();
            string[] logPaths = gather.privevexKeys.ToArray(typeof(string)) as string[];

            List<string> filePaths = new List<string>();
            List<string> fileNames = new List<string>();
            MainTabControl.Items.Clear();

            for(int logPath = 0; logPath<logPaths.Length; logPath++)
            {
                // Folders with no log files are skipped.
                if (new DirectoryInfo(logPaths[logPath]).GetFiles("*.log*").Length == 0)
                {
                    continue;
                }

                //Get Files
                var fileContentPaths = new DirectoryInfo(logPaths[logPath]).GetFiles("*.log*");

                //Access FileContent and display content
                for (int fileContentArray = 0; fileContentArray < fileContentPaths.Length; fileContentArray++)
                {

                    filePaths.Add(fileContentPaths[fileContentArray].FullName);

                    fileNames.Add(fileContentPaths[fileContentArray].Name);

                    AddTab(fileContentPaths[fileContentArray]);

                    this.path.Content=logPaths[logPath];

                }

            }

            // Fill array to access globally
            this.contentFilePaths = filePaths.ToArray();

            this.contentFileNames = fileNames.ToArray();
        }

        /// <summary>
        /// One tab a file; the document's Tag is the file name the search names, the tab's Tag the
        /// file's reader for the live preview. The file is read while the logger may still write to it.
        /// </summary>
        private void AddTab(FileInfo file)
        {
            tabWindow tab = new tabWindow();
            LogTail tail = new LogTail(file.FullName);
            tab.tabRichTextBox.Document = new FlowDocument(new Paragraph(new Run(tail.ReadNew()))) { Tag = file.Name };
            MainTabControl.Items.Add(new TabItem { Header = file.Name, Content = tab, Tag = tail });
        }

        

        /// <summary>
        /// text change event to display the appropriate tab content
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Button event for searching in a file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchButton_Click(object sender, RoutedEventArgs e)
        {
           search searchString = new search();

           // SelectedContent is null when no tab is open, and then this throws.
           RichTextBox searchRichText = ((tabWindow)MainTabControl.SelectedContent).tabRichTextBox;

           //searches for the entered query
           searchString.DoSearch(searchRichText, searchField.Text, true);

        }

        /// <summary>
        /// Button Event to activate live log preview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void liveLogs_Click(object sender, RoutedEventArgs e)
        {
            if (liveTimer == null)
            {
                liveTimer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(1) };
                liveTimer.Tick += (s, a) => ShowNewLines();
            }
            liveTimer.IsEnabled = !liveTimer.IsEnabled;
            label2.Content = liveTimer.IsEnabled ? "Live" : "";
        }

        private DispatcherTimer liveTimer;

        /// <summary>
        /// While the live preview is on, the open tab's log gets the lines written since its last read.
        /// </summary>
        private void ShowNewLines()
        {
            TabItem item = MainTabControl.SelectedItem as TabItem;
            if (item == null)
            {
                return;
            }
            string text = ((LogTail)item.Tag).ReadNew();
            if (text.Length > 0)
            {
                RichTextBox box = ((tabWindow)item.Content).tabRichTextBox;
                box.AppendText(text);
                box.ScrollToEnd();
            }
        }
        
    }
}
