/*
 * Code-behind for the patients-to-import view; it only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for PatientsToImportControl.xaml
    /// </summary>
    public partial class PatientsToImportControl : UserControl
    {
        public PatientsToImportControl()
        {
            InitializeComponent();
        }
    }
}
