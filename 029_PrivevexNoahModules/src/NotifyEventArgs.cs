using System;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The <see cref="EventArgs"/> object that your handler of a <see cref="IModule.Notify">NoAH module notification</see> will receive.
    /// </summary>
    public class NotifyEventArgs : EventArgs
    {
        /// <summary>
        /// The setters are internal, so handlers can only read these values. The host fills them in
        /// before raising the notification.
        /// </summary>
        private NotificationType _notification;
        private int _actionId;
        private int _sessionId;
        private int _moduleId;
        private int _manufacturerId;

        /// <summary>
        /// Gets the <see cref="NotificationType">notification</see> sent to this module.
        /// </summary>
        public NotificationType Notification
        {
            get { return _notification; }
            internal set { _notification = value; }
        }

        /// <summary>
        /// Gets the <see cref="MyAction.Id"/> that the notification is about.  The ActionId is unique throughout one NoAH session.
        /// </summary>
        public int ActionId
        {
            get { return _actionId; }
            internal set { _actionId = value; }
        }

        /// <summary>
        /// Gets the <see cref="NoahSessions.Id"/> that the notification is about.  The SessionId is unique throughout one NoAh session.
        /// </summary>
        public int SessionId
        {
            get { return _sessionId; }
            internal set { _sessionId = value; }
        }

        /// <summary>
        /// Gets the <see cref="Module.Id"/> that the notification is directed to.
        /// </summary>
        public int ModuleId
        {
            get { return _moduleId; }
            internal set { _moduleId = value; }
        }

        /// <summary>
        /// Gets the <see cref="Manufacturer.Id"/> that the notification is directed to.
        /// </summary>
        public int ManufacturerId
        {
            get { return _manufacturerId; }
            internal set { _manufacturerId = value; }
        }
    }
}
