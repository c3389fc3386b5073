/*
 * Carries an event's resource id, its date as text and its resource links.
 */
namespace Velnelin.Now.Rtm.Client
{
    public class NoahNowEvent
    {
        public string ResourceId { get; set; }
        public string EventDate { get; set; }

        public NoahNowEventResourceReference[] References { get; set; }

    }
}
