/*
 * Code-behind for a WPF window whose constructor only calls InitializeComponent to build the
 * layout declared in its XAML; no other members are defined here.
 */
using System.Windows;
using NoahSystemCS.DataDefinitions;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using BusinessSystemExternalControlsLibrary;

namespace PatientManagerControlsLibrary.View
{
    /// <summary>
    /// Interaction logic for PatientListFieldsSetupWindow.xaml
    /// </summary>
    public partial class PatientListFieldsSetupWindow : Window
    {
        public PatientListFieldsSetupWindow()
        {
            InitializeComponent();
        }
    }
}
