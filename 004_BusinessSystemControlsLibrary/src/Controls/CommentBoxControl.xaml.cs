/*
 * Code-behind that forwards the expander's expand and collapse events to the view model bound as
 * the expander's DataContext, so that view model decides what each state change does.
 */
using BusinessSystemControlsLibrary.ViewModel;

using System.Windows.Controls;

namespace BusinessSystemControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for CommentBoxControl.xaml
    /// </summary>
    public partial class CommentBoxControl : UserControl
    {
        public CommentBoxControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws InvalidCastException if the expander's DataContext is not a
        /// CommentBoxControlViewModel.
        /// </summary>
        private void Expander_Expanded(object sender, System.Windows.RoutedEventArgs e)
        {
            ((CommentBoxControlViewModel)(((Expander)e.Source).DataContext)).OnExpandedAction(sender);
        }

        private void Expander_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            ((CommentBoxControlViewModel)(((Expander)e.Source).DataContext)).OnCollapsedAction(sender);
        }
    }
}
