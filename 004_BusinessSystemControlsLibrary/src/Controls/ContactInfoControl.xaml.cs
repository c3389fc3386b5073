/*
 * Code-behind that sends the expander's expand and collapse events to the
 * ContactInfoControlViewModel held in the expander's DataContext, with the original sender passed
 * along.
 */
using System.Windows;
using System.Windows.Controls;
using BusinessSystemControlsLibrary.ViewModel;

namespace BusinessSystemControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for ContactInfoControl.xaml
    /// </summary>
    public partial class ContactInfoControl : UserControl
    {
        public ContactInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Precondition: e.Source must be an Expander whose DataContext is a
        /// ContactInfoControlViewModel, or the casts throw.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            ((ContactInfoControlViewModel)((Expander)e.Source).DataContext).OnExpandedAction(sender);
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            ((ContactInfoControlViewModel)((Expander)e.Source).DataContext).OnCollapsedAction(sender);
        }
    }
}
