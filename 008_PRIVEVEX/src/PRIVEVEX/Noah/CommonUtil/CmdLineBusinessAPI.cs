using System.Security.Principal;
using System.Windows;
using System.Windows.Forms;

using System.Runtime.CompilerServices;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Encapsulates the data needed to start a Business API connection to an open NOAH instance
    /// </summary>
    public class CmdLineBusinessAPI
    {
        /// <summary>
        /// The magic NOAHBusinessConnection token
        /// </summary>
        public const string NoahKey = @"-NoahBusinessAPI";

        /// <summary>
        /// The Module key to use in a NOAH command line
        /// </summary>
        public const string ModuleKey = @"Module";

        /// <summary>
        /// The AppToConnect key to use in a NOAH command line
        /// </summary>
        public const string AppToConnectKey = @"AppToConnect";

        /// <summary>
        /// The StartHidden key to use in a NOAH command line
        /// </summary>
        public const string StartHiddenKey = @"StartHidden";

        /// <summary>
        /// The PlugInToActivate key to use in a NOAH command line
        /// </summary>
        public const string PlugInToActivate = @"PlugIn";

        /// <summary>
        /// What application was NOAH started for (if it was started by an application other than NOAH using the Business API)
        /// </summary>
        public AppToConnectType AppToConnect;

        /// <summary>
        /// The module id.
        /// </summary>
        public int? ModuleID;

        /// <summary>
        /// If true, prevents the CAL dialog box in the Server Manager from being shown
        /// </summary>
        public bool? StartHidden;

        /// <summary>
        /// Name/id of the plugin to activate
        /// </summary> 
        public string PlugIn;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdLineBusinessAPI()
        { }


        /// <summary>
        /// PlugIn stays null with this overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdLineBusinessAPI(AppToConnectType appToConnect, int? moduleID, bool? startHidden)
        {
            AppToConnect = appToConnect;
            ModuleID = moduleID;
            StartHidden = startHidden;
        }


        /// <summary>
        /// Same as the three-value overload, but also names the plugin to activate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdLineBusinessAPI(AppToConnectType appToConnect, int? moduleID, bool? startHidden, string plugIn)
        {
            AppToConnect = appToConnect;
            ModuleID = moduleID;
            StartHidden = startHidden;
            PlugIn = plugIn;
        }

        /// <summary>
        /// The numbers are explicit so that values passed as integers keep their meaning. Existing
        /// entries must not be renumbered.
        /// </summary>
        public enum AppToConnectType
        {
            BusinessSystem      = 0,
            PatientManager      = 1,
            UserManager         = 2,
            NoahConsole         = 3,
            /// <summary>
            /// Marks a start that did not come from NOAH.
            /// </summary>
            NotStartedByNoah    = 4
        }
    }
}
