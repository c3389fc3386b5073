using System.Diagnostics;
using System.Security.Permissions;

namespace NoahServerService
{
    /// <summary>
    /// Event log sources are created on first use, which requires administrative rights; the server
    /// log uses source "NoahClient" and the client log "NoahServer".
    /// </summary>
    class EventLogger
    {
        private static EventLog noahServerEventLog;
        private static EventLog noahClientEventLog;

        static EventLogger()
        {
            // Create and init the server log
            if (!EventLog.SourceExists("NoahClient"))
            {
                EventLog.CreateEventSource("NoahClient", "ApplicationLog");
            }

            noahServerEventLog = new EventLog();
            noahServerEventLog.Source = "NoahClient";

            // Create and init the client log
            if (!EventLog.SourceExists("NoahServer"))
            {
                EventLog.CreateEventSource("NoahServer", "ApplicationLog");
            }

            noahClientEventLog = new EventLog();
            noahClientEventLog.Source = "NoahServer";
        }

        public static EventLog NoahServerEventLog
        {
            get
            {
                return noahServerEventLog;
            }
        }

        public static EventLog NoahClientEventLog
        {
            get
            {
                return noahClientEventLog;
            }
        }
    }
}
