/*
 * Code-behind for an animated progress bar user control; its constructor only loads the content
 * defined in XAML.
 */
using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for AnimatedProgressBarControl.xaml
    /// </summary>
    public partial class AnimatedProgressBarControl : UserControl
    {
        public AnimatedProgressBarControl()
        {
            InitializeComponent();
        }
    }
}
