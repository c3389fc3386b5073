/*
 * Code-behind for the dashboard tool view; the constructor only builds its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BusinessSystemExternalControlsLibrary.Controls.SubControls
{
    /// <summary>
    /// Interaction logic for DashboardToolControl.xaml
    /// </summary>
    public partial class DashboardToolControl : UserControl
    {
        public DashboardToolControl()
        {
            InitializeComponent();
        }
    }
}
