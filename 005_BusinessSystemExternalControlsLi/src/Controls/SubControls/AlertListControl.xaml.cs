/*
 * Code-behind for the alert list view; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace BusinessSystemExternalControlsLibrary.Controls.SubControls
{
    public partial class AlertListControl : UserControl
    {
        public AlertListControl()
        {
            InitializeComponent();
        }
    }
}
