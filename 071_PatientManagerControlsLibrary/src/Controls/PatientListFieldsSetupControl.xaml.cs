/*
 * Code-behind for the patient list fields setup view; it only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for PatientListFieldsSetupControl.xaml
    /// </summary>
    public partial class PatientListFieldsSetupControl : UserControl
    {
        public PatientListFieldsSetupControl()
        {
            InitializeComponent();
        }
    }
}
