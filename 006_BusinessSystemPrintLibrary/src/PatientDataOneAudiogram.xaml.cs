using System.Windows;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Interaction logic for PatientDataOneAudiogram.xaml
    /// </summary>
    public partial class PatientDataOneAudiogram : Window
    {
        /// <summary>
        /// Builds and prints the audiogram report page: the patient, comment and signature parts of
        /// the speech reports, then the tone audiogram of both ears in one chart with its legend
        /// (an action of format 200; the chart stays empty for other formats).
        /// </summary>
        public void Print(int regionCode, BusinessSystemExternalControlsLibrary.Patient patient, string userName, Privevex.Noah.BusinessAPI.Action action, ref System.Windows.Controls.PrintDialog printDlg, string comment, ref PrintCfgManager printCfgManager)
        {
            InitializeComponent();
            printCfgManager.FillPage(this, patient, userName, action, comment);
            Audiogram200.TAudioSession200 session = PrintCfgManager.GetAudiogramSession(action);
            DeviceNameValue.Content = session == null ? string.Empty : session.ToneNotes.MakeModel;
            audiChartControl.RegionCode = regionCode;
            audiChartControl.AudiogramAction = session;
            audiLegendControl.RegionCode = regionCode;
            audiLegendControl.AudiogramAction = session;
            PrintCfgManager.PrintPage(OuterGrid, printDlg, Title);
        }
    }
}
