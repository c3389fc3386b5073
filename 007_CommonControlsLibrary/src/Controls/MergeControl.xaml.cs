/*
 * Only loads the control's XAML markup; the code-behind holds no state or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for MergeControl.xaml
    /// </summary>
    public partial class MergeControl : UserControl
    {
        public MergeControl()
        {
            this.InitializeComponent();
        }
    }
}
