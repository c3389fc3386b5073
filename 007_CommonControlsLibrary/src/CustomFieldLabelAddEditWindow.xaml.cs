using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.ViewModel;
using log4net;
using BusinessSystemExternalControlsLibrary;
using System.Windows.Interop;

namespace CommonControlsLibrary
{
    /// <summary>
    /// CustomFieldLabelAddEditWindow.xaml is used to add and if exists then edit custom fields of the patient data. 
    /// </summary>
    public partial class CustomFieldLabelAddEditWindow : Window
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public CustomFieldLabelAddEditWindow()
        {
            // Only loads the markup: the label editor bound to the caller's view model.
            InitializeComponent();

        }

    }
}
