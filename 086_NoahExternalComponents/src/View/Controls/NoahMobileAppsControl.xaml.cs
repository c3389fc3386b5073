using Privevex.Noah.ExternalComponents.Common;

namespace Privevex.Noah.ExternalComponents.View.Controls
{
    /// <summary>
    /// The Noah Mobile apps and the access each one is granted.
    /// </summary>
    public partial class NoahMobileAppsControl : NoahMobileControl
    {
        public NoahMobileAppsControl()
        {
            InitializeComponent();
        }
    }
}
