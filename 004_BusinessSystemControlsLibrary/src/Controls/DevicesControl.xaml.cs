/*
 * Code-behind that sends the expander's expand and collapse events to the DevicesControlViewModel
 * held in the expander's DataContext, with the original sender passed along.
 */
using System.Windows;
using System.Windows.Controls;
using BusinessSystemControlsLibrary.ViewModel;

namespace BusinessSystemControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for DevicesControl.xaml
    /// </summary>
    public partial class DevicesControl : UserControl
    {
        public DevicesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Precondition: e.Source must be an Expander whose DataContext is a
        /// DevicesControlViewModel, or the casts throw.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            ((DevicesControlViewModel)((Expander)e.Source).DataContext).OnExpandedAction(sender);
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            ((DevicesControlViewModel)((Expander)e.Source).DataContext).OnCollapsedAction(sender);
        }
    }
}
