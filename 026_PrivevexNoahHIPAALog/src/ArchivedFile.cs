using System;

namespace Privevex.Noah.HIPAALog
{
    public class ArchivedFile
    {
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
