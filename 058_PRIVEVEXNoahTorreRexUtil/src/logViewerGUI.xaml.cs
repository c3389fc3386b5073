using System.Windows.Controls;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using NOAHClientIF;
using log4net;
using NOAHConsoleLib.Common;
using System.Windows;
using System.IO;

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
            string[] logPaths = new gatherAndZip().privevexKeys.ToArray(typeof(string)) as string[];

            for(int logPath = 0; logPath<logPaths.Length; logPath++)
            {
                // Folders with no files at all are skipped.
                if (new DirectoryInfo(logPaths[logPath]).GetFiles().Length == 0)
                {
                    continue;
                }

                //Get Files
                var fileContentPaths = new DirectoryInfo(logPaths[logPath]).GetFiles();
                
                // Fill array to access globally
                this.contentFilePaths = new string[fileContentPaths.Length];

                this.contentFileNames = new string[fileContentPaths.Length];

                //Access FileContent and display content
                for (int fileContentArray = 0; fileContentArray < fileContentPaths.Length; fileContentArray++)
                {

                    this.contentFilePaths[fileContentArray] = fileContentPaths[fileContentArray].FullName;

                    this.contentFileNames[fileContentArray] = fileContentPaths[fileContentArray].Name;

                    this.searchField.Text=logPaths[logPath];

                }

            }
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

           // The cast throws if the selected content is not a RichTextBox, and SelectedContent is
           // null when no tab is open.
           RichTextBox searchRichText = (RichTextBox)MainTabControl.SelectedContent;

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
            
        }
        
    }
}
