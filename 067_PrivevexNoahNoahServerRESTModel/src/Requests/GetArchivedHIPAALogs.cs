/*
 * Same fields as GetHIPAALogs, an ObjectNextRecord string and a start and end DateTime, plus an
 * ArchiveFile string.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class GetArchivedHIPAALogs
    {
        public string ObjectNextRecord { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public String ArchiveFile { get; set; }
    }
}
