using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// A file the server offers its clients (a client update), by type and version.
    /// </summary>
    public class NoahGlobalFiles
    {
        public Guid NoahGlobalFilesId { get; set; }
        public int FileType { get; set; }
        public int Version { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public string Url { get; set; }
    }
}
