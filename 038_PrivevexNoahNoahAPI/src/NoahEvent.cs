using Privevex.Noah.ClientIF;

namespace Privevex.Noah.NoahAPI
{
    public delegate void NoahEventDelegate(EventArgs e);

    /// <summary>
    /// One event of the NOAH client, as an extension sees it.
    /// </summary>
    public class NoahEvent
    {
        public NoahEvent(INCEventArgs ea)
        {
            EventType = ea.EventType;
            PatientID = ea.PatientId;
            UserID = ea.UserId;
            Description = ea.Description;
        }

        public NCEventType EventType { get; private set; }
        public int PatientID { get; private set; }
        public int UserID { get; private set; }
        public string Description { get; private set; }
    }
}
