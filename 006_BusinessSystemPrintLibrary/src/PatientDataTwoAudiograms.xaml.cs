using System.Windows;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Interaction logic for PatientDataTwoAudiograms.xaml
    /// </summary>
    public partial class PatientDataTwoAudiograms : Window
    {
        /// <summary>
        /// As PatientDataOneAudiogram.Print, with the right and the left ear in charts of their own.
        /// </summary>
        public void Print(int regionCode, BusinessSystemExternalControlsLibrary.Patient patient, string userName, Privevex.Noah.BusinessAPI.Action action, ref System.Windows.Controls.PrintDialog printDlg, string comment, ref PrintCfgManager printCfgManager)
        {
            InitializeComponent();
            printCfgManager.FillPage(this, patient, userName, action, comment);
            Audiogram200.TAudioSession200 session = PrintCfgManager.GetAudiogramSession(action);
            DeviceNameValue.Content = session == null ? string.Empty : session.ToneNotes.MakeModel;
            audiChartControlRight.RegionCode = regionCode;
            audiChartControlRight.AudiogramAction = session;
            audiChartControlLeft.RegionCode = regionCode;
            audiChartControlLeft.AudiogramAction = session;
            audiLegendControl.RegionCode = regionCode;
            audiLegendControl.AudiogramAction = session;
            PrintCfgManager.PrintPage(OuterGrid, printDlg, Title);
        }
    }
}
