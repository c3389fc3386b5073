using System.Windows;
using System.Windows.Controls;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for AdvancedSearchControl.xaml
    /// </summary>
    public partial class AdvancedSearchControl : UserControl
    {
        public AdvancedSearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the drop-down whenever the mouse enters or leaves the combo box itself, so it
        /// only stays open while the pointer is over its popup or items.
        /// </summary>
        private void CategoryComboBox_OnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CategoryComboBox.IsDropDownOpen = false;
        }
    }
}
