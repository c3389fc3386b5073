/*
 * Code-behind for the merge window; the constructor only loads the window's XAML layout.
 */
using CommonControlsLibrary;
using CommonUtil;
using NoahSystemCS_SharedLib;
using System.Windows;
using System.Windows.Controls;

namespace DuplicatePatientSearchPlugin
{
    /// <summary>
    /// Interaction logic for MergeWindow.xaml
    /// </summary>
    public partial class MergeWindow : Window
    {
        public MergeWindow()
        {
            InitializeComponent();
        }
    }
}
