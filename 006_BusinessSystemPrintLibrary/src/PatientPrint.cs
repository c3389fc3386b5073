using System.Windows.Media.Imaging;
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
    /// Interaction logic for PatientPrint.xaml
    /// </summary>
    public partial class PatientPrint : Window
    {
        #region Constructors
        /// <summary>
        /// InitializeComponent is never called, so no named control of PatientPrint.xaml is
        /// created.
        /// </summary>
        public PatientPrint()
        {
        }
        #endregion

        #region IPrintableComponent Members
        /// <summary>
        /// Always reports success without showing a preview.
        /// </summary>
        public bool PrintPreview(BusinessSystemExternalControlsLibrary.Patient patient)
        {
            return true;
        }

        /// <summary>
        /// Prints nothing; both the patient and the dialog are ignored.
        /// </summary>
        public void Print(BusinessSystemExternalControlsLibrary.Patient patient, ref System.Windows.Controls.PrintDialog printDlg)
        {
        }
        #endregion

        /// <summary>
        /// Returns immediately; the bitmap is never written.
        /// </summary>
        void SaveBmp(RenderTargetBitmap objImage)
        {
            return;
        }
    }
}
