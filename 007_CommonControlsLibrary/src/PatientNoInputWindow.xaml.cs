using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.ViewModel;
using log4net;
using BusinessSystemExternalControlsLibrary;
using System.Windows.Interop;

namespace CommonControlsLibrary
{
    /// <summary>
    /// PatientNoInputWindow.xaml is used to input the patient No for generating Patients No. 
    /// </summary>
    public partial class PatientNoInputWindow : Window
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public PatientNoInputWindow()
        {
            // Only loads the markup; this class takes no patient number and returns none.
            InitializeComponent();

        }

    }
}
