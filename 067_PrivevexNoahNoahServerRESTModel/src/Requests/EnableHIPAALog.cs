/*
 * Request body carrying a single boolean Enable flag for the HIPAA log.
 */
namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class EnableHIPAALog
    {
        public bool Enable { get; set; }
    }
}
