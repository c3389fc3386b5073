/*
 * Loads its XAML markup in the constructor; the code-behind adds no state or behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// Interazione per CustomFieldLabelAddEdit.xaml
    /// </summary>
    public partial class CustomFieldLabelAddEdit : UserControl
    {
        public CustomFieldLabelAddEdit()
        {
            InitializeComponent();
        }
    }
}
