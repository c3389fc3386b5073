/*
 * Code-behind for a WPF window that only loads its XAML layout when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Interaction logic for ProgressBarWindow.xaml
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        public ProgressBarWindow()
        {
            InitializeComponent();
        }
    }
}
