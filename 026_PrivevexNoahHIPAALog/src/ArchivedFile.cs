using System;
using System.Globalization;
using System.IO;

namespace Privevex.Noah.HIPAALog
{
    public class ArchivedFile
    {
        /// <summary>
        /// An archive file as the server lists it. The activity log names each archive after the
        /// first and last day it holds ("ActivityLog_20240101_20240131.sdf", a "_n" suffix for a
        /// second one); a name without them leaves the dates unset.
        /// </summary>
        public ArchivedFile(string fileName)
        {
            FileName = ArchivedFileLocation = fileName;
            Name = Path.GetFileNameWithoutExtension(fileName);
            string[] parts = Name.Split('_');
            DateTime from, to;
            if (parts.Length > 2
                && DateTime.TryParseExact(parts[1], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
                && DateTime.TryParseExact(parts[2], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
            {
                DateTime = FromDate = from;
                ToDate = to;
                FromDateString = from.ToShortDateString();
                ToDateString = to.ToShortDateString();
                MonthAndYear = Activity.Lib.ConvertArchiveDateRangeToMonthYearString(from, to);
            }
        }

        #region -- Properties --
        public int Id { get; set; }

        public string FileName { get; set; }

        public string Name { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        /// <summary>
        /// Text forms of FromDate and ToDate are set separately and are not derived from them here.
        /// </summary>
        public string FromDateString { get; set; }

        public string ToDateString { get; set; }

        /// <summary>
        /// The first day the archive holds.
        /// </summary>
        public DateTime DateTime { get; set; }

        public string MonthAndYear { get; set; }

        /// <summary>
        /// Known once the archive has been read.
        /// </summary>
        public int NumberOfRecords { get; set; }

        /// <summary>
        /// The name the server reads the archive by.
        /// </summary>
        public string ArchivedFileLocation { get; set; }

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Version starts at zero until set.
        /// </summary>
        private int _version = 0;

        #endregion
    }
}
