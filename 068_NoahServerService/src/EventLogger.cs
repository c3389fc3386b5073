using System.Diagnostics;
using System.Security.Permissions;

namespace NoahServerService
{
    /// <summary>
    /// Event log sources are created on first use, which requires administrative rights; the server
    /// log uses source "NoahServer" and the client log "NoahClient".
    /// </summary>
    class EventLogger
    {
        private static EventLog noahServerEventLog;
        private static EventLog noahClientEventLog;

        static EventLogger()
        {
            // Create and init the server log
            if (!EventLog.SourceExists("NoahServer"))
            {
                EventLog.CreateEventSource("NoahServer", "ApplicationLog");
            }

            noahServerEventLog = new EventLog();
            noahServerEventLog.Source = "NoahServer";

            // Create and init the client log
            if (!EventLog.SourceExists("NoahClient"))
            {
                EventLog.CreateEventSource("NoahClient", "ApplicationLog");
            }

            noahClientEventLog = new EventLog();
            noahClientEventLog.Source = "NoahClient";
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
