/*
 * Code-behind for a WPF window whose constructor only calls InitializeComponent to build its
 * XAML-declared layout; no fields, handlers or other behavior are defined here.
 */
using System.Windows;
using PatientManagerServer;
using System.Windows;
using System.Windows.Controls;
using BusinessSystemExternalControlsLibrary;
using NoahSystemCS.DataDefinitions;
using NoahSystemCS_SharedLib;

namespace PatientManagerControlsLibrary
{
    /// <summary>
    /// Interaction logic for PatientsToImportWindow.xaml
    /// </summary>
    public partial class PatientsToImportWindow : Window
    {
        public PatientsToImportWindow()
        {
            InitializeComponent();
        }
    }
}
