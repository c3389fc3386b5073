/*
 * Fills the speech graph report window with one action's data and sends it to the printer. Print
 * builds the named controls and writes the patient fields and header from the user's print
 * configuration through PrintCfgManager. It then adds the test date, comment, user, date and
 * signature. When the action carries level graph bounds, the legend control receives those bounds,
 * the masking bounds and a category for each speech test whose language ID is above zero.
 * PrintCfgManager.PrintPage then lays the page out and prints it.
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
    /// Interaction logic for PatientDataSpeechGraph.xaml
    /// </summary>
    public partial class PatientDataSpeechGraph : Window
    {
        public void Print(int regionCode, BusinessSystemExternalControlsLibrary.Patient patient, string userName, Privevex.Noah.BusinessAPI.Action action, ref System.Windows.Controls.PrintDialog printDlg, string comment, ref PrintCfgManager printCfgManager)
        {
            string patientPropValue = string.Empty;
            // The test date is the action's TestDate property; it stays blank without one.
            bool? testDateProperty = action.PropertyExists("TestDate");

            // Builds the named controls used below, so it must come before any of them is touched.
            InitializeComponent();
            PrintUserConfiguration userConfiguration = (PrintUserConfiguration)printCfgManager._userSignature.GetUserConfiguration();
            foreach (PatientPrintTag pfct in userConfiguration._patientFieldsToPrint)
            {
                // A field whose control name is not a Label in this window is skipped, and a null
                // value prints as empty.
                Label fieldControl = this.FindName(pfct._fieldControlName) as Label;
                patientPropValue = PrintCfgManager.GetPatientPropertyValueFromPatientObjectMemberName(pfct._patientMemberName, patient);
                if (fieldControl != null)
                {
                    fieldControl.Content = (patientPropValue == null) ? string.Empty : patientPropValue;
                }
            }
            PrintCfgManager.FillHeader(this, userConfiguration, patient);
            // PropertyExists returns bool?, and null counts as not present.
            if (testDateProperty == true)
            {
                lblTestDate.Content = (string)action.SessionProperties.GetProperty("TestDate");
            }
            if (!string.IsNullOrEmpty(comment))
            {
                // Line breaks are removed so the comment prints as one line; "Line one" followed
                // by CRLF and "two" becomes "Line onetwo".
                comment = comment.Replace(Environment.NewLine, string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                lblReportComments.AppendText(comment);
            }
            lblUserName.Content = userName;
            lblDate.Content = action.CreationDate.ToString();
            signature.Source = Global.GetUserSignature(action.CreatorID);
            // Without level graph bounds the page is printed with only the header data, and the
            // method returns early.
            if (action.PropertyExists("Speech_PrintLevelGraphBounds") != true)
            {
                PrintCfgManager.PrintPage(OuterGrid, printDlg, Title);
                return;
            }
            string levelGraphData = action.SessionProperties.GetProperty("Speech_PrintLevelGraphBounds");
            audiLegendControl.SetLevelBounds(levelGraphData);
            audiLegendControl.MakePrintTheme(System.Printing.OutputColor.Color);
            // The masking bounds get no existence check of their own; only the level bounds were
            // checked.
            levelGraphData = action.SessionProperties.GetProperty("Speech_PrintMaskingLevelGraphBounds");
            audiLegendControl.SetSpeechMaskingBounds(levelGraphData);
            // Each language ID defaults to 0, and a test gets a legend category only when its ID
            // is above 0. Its test name defaults to an empty string.
            int loudnessTestLanguageId = action.SessionProperties.GetProperty("Speech_LoudnessTestLanguage", 0);
            int wordReLanguageID = action.SessionProperties.GetProperty("Speech_WordRecLanguage", 0);
            int sentenceReLanguageID = action.SessionProperties.GetProperty("Speech_SentenceRecognitionLanguage", 0);
            string loudnessTestLanguage = action.SessionProperties.GetProperty("Speech_LoudnessTestLanguageTestInUse", "");
            string wordReLanguage = action.SessionProperties.GetProperty("Speech_WordRecLanguageTestInUse", "");
            string sentenceReLanguage = action.SessionProperties.GetProperty("Speech_SentenceRecognitionLanguageTestInUse", "");
            if (loudnessTestLanguageId > 0)
            {
                audiLegendControl.SetLegandTestCategory(loudnessTestLanguage, "LDNS", 0, false);
            }
            if (wordReLanguageID > 0)
            {
                audiLegendControl.SetLegandTestCategory(wordReLanguage, "WRE", 0, false);
            }
            if (sentenceReLanguageID > 0)
            {
                audiLegendControl.SetLegandTestCategory(sentenceReLanguage, "SRE", 0, false);
            }
            // The print theme is applied again after the categories are added, just before
            // printing.
            audiLegendControl.MakePrintTheme(System.Printing.OutputColor.Color);
            PrintCfgManager.PrintPage(OuterGrid, printDlg, Title);
        }
    }
}
