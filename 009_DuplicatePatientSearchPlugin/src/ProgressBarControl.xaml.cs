/*
 * Code-behind for the progress bar user control; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DuplicatePatientSearchPlugin
{
    /// <summary>
    /// Interaction logic for ProgressBarControl.xaml
    /// </summary>
    public partial class ProgressBarControl : UserControl
    {
        public ProgressBarControl()
        {
            InitializeComponent();
        }
    }
}
