using Privevex.Noah.ExternalComponents.Common;

namespace Privevex.Noah.ExternalComponents.View.Controls
{
    /// <summary>
    /// Settings and apps of Noah Mobile on two tabs, with one Ok and Cancel for both.
    /// </summary>
    public partial class NoahMobileConfigurationControl : NoahMobileControl
    {
        public NoahMobileConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
