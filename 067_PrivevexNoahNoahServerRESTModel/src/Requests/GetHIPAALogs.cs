/*
 * Request carrying a start and end DateTime together with an ObjectNextRecord string.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class GetHIPAALogs
    {
        public string ObjectNextRecord { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
    }
}
