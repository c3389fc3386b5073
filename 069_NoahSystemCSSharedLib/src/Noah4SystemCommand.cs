using System;
using System.IO.Compression;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Contains the various commands to send to the Noah4 Application Service.
    /// </summary>
    [Serializable()]
    public class Noah4SystemCommand
    {
        /// <summary>
        /// Serialization stores fields by name, so renaming this field changes the form that client
        /// and server exchange.
        /// </summary>
        private Noah4SystemCommandEnum p;

        /// <summary>
        /// The command to send.
        /// </summary>
        public Noah4SystemCommandEnum Command
        {
            get
            {
                return(p);
            }
            set
            {
                p = value;
            }
        }

        /// <summary>
        /// Skip sending the event. This is used in Companion Mode from the IIS to indicate the
        /// next command and subsequent responses should not be broadcast to everyone.
        /// </summary>
        public bool SkipSendEvent;

        /// <summary>
        /// Optional data.
        /// </summary>
        public Object Data;
    }
}
