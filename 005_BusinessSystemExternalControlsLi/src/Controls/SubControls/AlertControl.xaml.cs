/*
 * Alert view code-behind that swaps a failed icon for a built-in fallback image on the dashboard
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
using BusinessSystemExternalControlsLibrary.ViewModel;

namespace BusinessSystemExternalControlsLibrary.Controls.SubControls
{
    public partial class AlertControl : UserControl
    {
        public AlertControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On a load failure the view model's URL icon is pointed at the bundled eye icon. Nothing
        /// happens unless DataContext is a DashboardControlViewModel.
        /// </summary>
        private void Image_OnUrlIconFailed(object sender, ExceptionRoutedEventArgs e)
        {
            var dashboardControlViewModel = DataContext as DashboardControlViewModel;
            if (dashboardControlViewModel != null) 
                dashboardControlViewModel.OpenAlertUrlIcon = "/BusinessSystemExternalControlsLibrary;component/Icons/eye_blue.png";
        }

        /// <summary>
        /// Same fallback for the action or module icon, kept separate so one failure leaves the
        /// other icon alone.
        /// </summary>
        private void Image_OnActionOrModuleIconFailed(object sender, ExceptionRoutedEventArgs e)
        {
            var dashboardControlViewModel = DataContext as DashboardControlViewModel;
            if (dashboardControlViewModel != null) 
                dashboardControlViewModel.OpenAlertActionOrModuleIcon = "/BusinessSystemExternalControlsLibrary;component/Icons/eye_blue.png";
        }
    }
}
