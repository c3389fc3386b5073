/*
 * Shows the patient add/edit form by hosting two grids that the view model builds. On Loaded, the
 * DataContext is taken as an AddEditPatientViewModel. The window subscribes to its patient,
 * category and group change events and copies its NormalViewGrid and AdvancedViewGrid into the
 * local containers. Each change event rebuilds both containers from the sender. Closing is passed
 * on to the view model and is never cancelled.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using PatientManagerControlsLibrary.ViewModel;

namespace PatientManagerControlsLibrary
{
    /// <summary>
    /// Interaction logic for AddEditPatientWindow.xaml
    /// </summary>
    public partial class AddEditPatientWindow : Window
    {
        #region Member Data

        private PatientManagerControlsLibrary.ViewModel.AddEditPatientViewModel _vm;

        #endregion

        #region Constructors

        public AddEditPatientWindow()
        {
            InitializeComponent();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already hold an AddEditPatientViewModel when Loaded fires;
            // otherwise no events are subscribed and both containers stay empty.
            this._vm = this.DataContext as AddEditPatientViewModel;
            if (_vm != null)
            {
                this._vm.PatientFieldsChangedEvent +=new PatientFieldsChanged(PatientFieldsChangedEvent);
                this._vm.CategoryFieldsChangedEvent += new CategoryFieldsChanged(CategoryFieldsChangedEvent);
                this._vm.GroupFieldsChangedEvent += new GroupFieldsChanged(GroupFieldsChangedEvent);
                LoadData();
            }
        }

        private void LoadData()
        {
            // Clearing first keeps at most one grid in each container and detaches the old grid
            // before it is added again, since a WPF element can have only one parent.
            this.normalViewGrid.Children.Clear();
            this.advancedViewGrid.Children.Clear();
            if (_vm.NormalViewGrid != null)
            {
                this.normalViewGrid.Children.Add(_vm.NormalViewGrid);
            }
            if (_vm.AdvancedViewGrid != null)
            {
                this.advancedViewGrid.Children.Add(_vm.AdvancedViewGrid);
            }
        }

        private void PatientFieldsChangedEvent(object sender)
        {
            // The sender becomes the current view model, so the grids it exposes now are the ones
            // shown.
            _vm = sender as AddEditPatientViewModel;
            LoadData();
        }

        private void CategoryFieldsChangedEvent(object sender)
        {
            _vm = sender as AddEditPatientViewModel;
            LoadData();
        }

        private void GroupFieldsChangedEvent(object sender)
        {
            _vm = sender as AddEditPatientViewModel;
            LoadData();
        }

        private void Window_Closing( object sender, CancelEventArgs e )
        {
            // DataContext is read again here rather than trusting _vm, so the view model is
            // notified even if Loaded never ran.
            this._vm = this.DataContext as AddEditPatientViewModel;
            if( _vm != null ) {
                _vm.OnWindowClosing( sender );
            }
            e.Cancel = false;
        }

        #endregion

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
        }
    }
}
