/*
 * Holds an array of HIPAA log records plus a string named for the next record.
 */
namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class GetHIPAALogsResponse
    {
        public string ObjectNextRecord { get; set; }
        public HIPAALogRecord[] Logs { get; set; }
    }
}
