using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.ViewModel;
using log4net;
using BusinessSystemExternalControlsLibrary;
using System.Windows.Interop;
using CommonControlsLibrary.Implementation;

namespace CommonControlsLibrary
{
    /// <summary>
    /// PatientCategoryAddEditWindow.xaml is used to add and if exists then edit categories. 
    /// </summary>
    public partial class PatientCategoryAddEditWindow : Window
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public PatientCategoryAddEditWindow()
        {
            // Only loads the markup; no categories are read or saved by this class.
            InitializeComponent();

        }

    }
}
