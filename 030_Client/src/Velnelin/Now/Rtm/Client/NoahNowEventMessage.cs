namespace Velnelin.Now.Rtm.Client
{
    /// <summary>
    /// Represents the message that comes off of the real time message que.
    /// </summary>
    public class VelnelinNowEventMessage
    {
        public string TenantId { get; set; }
        public string NotificationEventId { get; set; }

        public string CorrelationId { get; set; }

        /// <summary>
        /// Identifies which subscription caused this message to be delivered.
        /// </summary>
        public string NotificationEventSubscriptionId { get; set; }

        /// <summary>
        /// Kept as a string rather than a parsed date.
        /// </summary>
        public string TransmissionDate { get; set; }

        /// <summary>
        /// Names the kind of event.
        /// </summary>
        public string EventType { get; set; }

        public NoahNowEvent Event { get; set; }
    }
}
