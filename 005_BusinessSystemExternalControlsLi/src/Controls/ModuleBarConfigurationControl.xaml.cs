/*
 * Code-behind for a user control whose constructor only loads its XAML through InitializeComponent
 * and adds no behaviour of its own.
 */
using BusinessSystemExternalControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using System.Windows.Controls;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for ModuleBarConfigurationControl.xaml
    /// </summary>
    public partial class ModuleBarConfigurationControl : UserControl
    {
        public ModuleBarConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
