using System.Windows.Controls;
using Privevex.Noah.ExternalComponents.Common;

namespace Privevex.Noah.ExternalComponents.View.Controls
{
    /// <summary>
    /// The Noah Mobile settings of this installation: services, alias, data centre, support e-mail,
    /// default app access and proxy.
    /// </summary>
    public partial class NoahMobileSettingsControl : NoahMobileControl
    {
        public NoahMobileSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only typing counts as a change by the user, not the value the binding brings in.
        /// </summary>
        private void Alias_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ConfigService != null && ((TextBox)sender).IsKeyboardFocused)
                ConfigService.AliasChangedByUser = true;
        }

        private void SupportEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ConfigService != null && ((TextBox)sender).IsKeyboardFocused)
                ConfigService.SupportEmailChangedByUser = true;
        }
    }
}
