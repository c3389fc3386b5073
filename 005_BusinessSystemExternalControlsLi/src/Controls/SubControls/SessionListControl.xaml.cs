/*
 * Wraps the SessionBrowserControl declared in its XAML, hides its header and forwards launch and
 * highlight calls to it.
 */
using System.Windows.Controls;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemExternalControlsLibrary.Controls.SubControls
{
    public partial class SessionListControl : UserControl
    {
        public SessionListControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates SessionBrowserControl.
            SessionBrowserControl.HideHeader();
        }

        public void LaunchAction(Action action, string customCmdLineArg)
        {
            SessionBrowserControl.LaunchAction(action, customCmdLineArg);
        }
        
        /// <summary>
        /// Returns whatever the inner control's LaunchModule reports.
        /// </summary>
        public bool LaunchModule(int moduleId, string customCmdLineArg)
        {
            return SessionBrowserControl.LaunchModule(moduleId, customCmdLineArg);
        }
        
        public void HighLightActions(int[] actionIDs, int[] subActionIDs)
        {
            SessionBrowserControl.HighLightActions(actionIDs, subActionIDs);
        }
    }
}
