/*
 * Code-behind for a WPF user control that only loads its XAML layout when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Privevex.Noah.HIPAALog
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
