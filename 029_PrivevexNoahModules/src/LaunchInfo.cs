using System;
using System.Linq;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Specifies the Notification information used to Launch an Event Handler (ie: User Control Launch, Thread Launch)
    /// </summary>
    public class LaunchInfo {

        /// <summary>
        /// Only code in this assembly can create or fill a LaunchInfo; add-on modules receive it
        /// read-only.
        /// </summary>
        internal LaunchInfo() {
        }

        /// <summary>
        /// The Action field Specifies the type of Object Notification in which the HandleLaunch event handler will to handle.
        /// ie: UserControl Launch, Thread Launch
        /// </summary>
        public Action Action { get; internal set; }
        /// <summary>
        /// The UnBoundAction field Specifies the type of UnBound Object Notification in which the HandleLaunch event handler will to handle.
        /// ie: UserControl Launch, Thread Launch
        /// </summary>
        public UnboundAction UnboundAction { get; internal set; }
        /// <summary>
        /// The ModuleId field Specifies the registered module identifier in the application
        /// </summary>
        public int? ModuleId { get; internal set; }
        /// <summary>
        /// The IMCClient field Specifies the IMCClient object the notification was sent from
        /// </summary>
        public Object IMCClient { get; internal set; }
        /// <summary>
        /// Specifies where to launch or execute the IMC Action. If true, it launches window else it does not launch.
        /// </summary>
        public bool Print { get; internal set; } = true;

        /// <summary>
        /// This field ActionGroup is Specifies a grouping for notifications sent around the same time.
        /// </summary>
        public DateTime? ActionGroup { get; internal set; }
    }
}
