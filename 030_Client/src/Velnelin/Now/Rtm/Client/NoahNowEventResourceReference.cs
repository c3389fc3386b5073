/*
 * Describes one link from an event to a related resource: relation, address and id.
 */
namespace Velnelin.Now.Rtm.Client
{
    public class NoahNowEventResourceReference
    {
        public string Rel { get; set; }
        public string Href { get; set; }
        public string ResourceId { get; set; }
    }
}
