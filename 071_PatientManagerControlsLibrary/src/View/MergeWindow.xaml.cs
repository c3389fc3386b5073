using System.Windows;

namespace PatientManagerControlsLibrary.View
{
    /// <summary>
    /// Interaction logic for MergeWindow.xaml
    /// </summary>
    public partial class MergeWindow : Window
    {
        /// <summary>
        /// Merge dialog. Its XAML holds only an empty grid.
        /// </summary>
        public MergeWindow()
        {
            InitializeComponent();
        }
    }
}
