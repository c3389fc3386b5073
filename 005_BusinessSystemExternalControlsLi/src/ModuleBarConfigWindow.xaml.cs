/*
 * The constructor only loads the window's XAML through InitializeComponent; the class adds no
 * other behavior.
 */
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BusinessSystemExternalControlsLibrary
{
	/// <summary>
	/// Interaction logic for ModuleBarConfigWindow.xaml
	/// </summary>
	public partial class ModuleBarConfigWindow : Window
	{
		public ModuleBarConfigWindow()
		{
			InitializeComponent();
		}
	}
}
