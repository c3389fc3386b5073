using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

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
        private string _description;

        private static readonly Dictionary<NCEventType, NotificationType> Notifications = new Dictionary<NCEventType, NotificationType>
        {
            { NCEventType.ActionAdded, NotificationType.ActionAdded },
            { NCEventType.ActionUpdated, NotificationType.ActionUpdated },
            { NCEventType.ActionDeleted, NotificationType.ActionRemoved },
            { NCEventType.SessionAdded, NotificationType.SessionAdded },
            { NCEventType.SessionDeleted, NotificationType.SessionRemoved },
            { NCEventType.PatientChanged, NotificationType.PatientChanged },
            { NCEventType.PatientUpdated, NotificationType.PatientUpdated },
            { NCEventType.UserChanged, NotificationType.UserChanged },
            { NCEventType.UserUpdated, NotificationType.UserUpdated },
            { NCEventType.LanguageChanged, NotificationType.LanguageChanged },
            { NCEventType.ModuleDisconnected, NotificationType.ModuleDisconnect },
            { NCEventType.MustDisconnect, NotificationType.MustDisconnect },
            { NCEventType.ServerConnectionLost, NotificationType.ServerConnectionLost },
            { NCEventType.ServerConnectionReestablished, NotificationType.ServerReconnected },
            { NCEventType.nceAddUnboundAction, NotificationType.UnboundActionAdded },
            { NCEventType.nceChangedUnboundAction, NotificationType.UnboundActionUpdated },
            { NCEventType.nceDeletedUnboundAction, NotificationType.UnboundActionRemoved },
        };

        /// <summary>
        /// The NOAH client's event as a module notification; an event with no notification of its
        /// own gives None.
        /// </summary>
        internal NotifyEventArgs(INCEventArgs args)
        {
            NotificationType notification;
            _notification = Notifications.TryGetValue(args.EventType, out notification) ? notification : NotificationType.None;
            _actionId = args.ActionId;
            _sessionId = args.SessionId;
            _moduleId = args.ModuleId;
            _manufacturerId = args.ManufacturerID;
            _description = args.Description;
        }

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

        /// <summary>
        /// The text the NOAH client sent with the event.
        /// </summary>
        public string Description
        {
            get { return _description; }
            internal set { _description = value; }
        }
    }
}
