/*
 * Fills the speech table report window with one action's data and prints it. The header part is
 * the same as in the speech graph report: patient fields and header from the user's print
 * configuration, then test date, comment, user, date and signature. When the action holds word
 * recognition versus level data, that one string feeds both the word recognition control and the
 * audio table. A test category is added when the session provides a non-blank one.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using Privevex.Noah;
using Privevex.Noah.InternalComponents;
using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.BusinessAPI;
using PrintObj = System.Windows.Controls.PrintDialog;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Interaction logic for PatientDataSpeechTable.xaml
    /// </summary>
    public partial class PatientDataSpeechTable : Window
    {
        public void Print(int regionCode, BusinessSystemExternalControlsLibrary.Patient patient, string userName, Privevex.Noah.BusinessAPI.Action action, ref System.Windows.Controls.PrintDialog printDlg, string comment, ref PrintCfgManager printCfgManager)
        {
            string patientPropValue = string.Empty;
            // The test date is the action's TestDate property; it stays blank without one.
            bool? testDateProperty = action.PropertyExists("TestDate");

            // Builds the named controls, so everything below depends on it running first.
            InitializeComponent();
            PrintUserConfiguration userConfiguration = (PrintUserConfiguration)printCfgManager._userSignature.GetUserConfiguration();
            foreach (PatientPrintTag pfct in userConfiguration._patientFieldsToPrint)
            {
                Label fieldControl = this.FindName(pfct._fieldControlName) as Label;
                patientPropValue = PrintCfgManager.GetPatientPropertyValueFromPatientObjectMemberName(pfct._patientMemberName, patient);
                if (fieldControl != null)
                {
                    fieldControl.Content = (patientPropValue == null) ? string.Empty : patientPropValue;
                }
            }
            PrintCfgManager.FillHeader(this, userConfiguration, patient);
            if (testDateProperty == true)
            {
                lblTestDate.Content = (string)action.SessionProperties.GetProperty("TestDate");
            }
            if (!string.IsNullOrEmpty(comment))
            {
                comment = comment.Replace(Environment.NewLine, string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                lblReportComments.AppendText(comment);
            }
            lblUserName.Content = userName;
            lblDate.Content = action.CreationDate.ToString();
            signature.Source = Global.GetUserSignature(action.CreatorID);
            // Without this data the page is printed with only the header part, and the method
            // returns early.
            if (action.PropertyExists("Speech_PrintWRVsLevelData") != true)
            {
                PrintCfgManager.PrintPage(OuterGrid, printDlg, Title);
                return;
            }
            // The same levelData string is handed to both the word recognition control and the
            // audio table.
            string wordRecValue, levelData = action.SessionProperties.GetProperty("Speech_PrintWRVsLevelData");
            wordRec.SetWordRecognitionDataSource(levelData);
            wordRec.MakePrintTheme(System.Printing.OutputColor.Color);
            speechAudioTable.SetAudioLevels(levelData);
            speechAudioTable.MakePrintTheme(System.Printing.OutputColor.Color);
            // When this property reads as false, no category is shown. Otherwise the test-in-use
            // name is read, defaulting to an empty string.
            if (action.SessionProperties.GetProperty("Speech_PrintWRVsLevelNORemarks") == false)
            {
                wordRecValue = "";
            }
            else
            {
                wordRecValue = action.SessionProperties.GetProperty("Speech_PrintWRVsLevelTestInUse", "");
            }
            // A name that is blank after trimming adds no category, so "  " counts as blank.
            if (wordRecValue.Trim().Length > 0)
            {
                wordRec.SetWordRecognitionCategory(wordRecValue);
            }
            PrintCfgManager.PrintPage(OuterGrid, printDlg, Title);
        }
    }
}
