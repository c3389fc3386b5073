using Newtonsoft.Json.Converters;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Plain holder for network share credentials and paths; the private fields below are never
    /// read, since each property has its own automatic backing store.
    /// </summary>
    class NetworkInfoProperties
    {
        string username, password, localdrive, networkfolderpath;

        /// <summary>
        /// Username
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// LocalDrive
        /// </summary>
        public string LocalDrive { get; set; }
        /// <summary>
        /// NetworkfolderPath
        /// </summary>
        public string NetworkfolderPath { get; set; }
    }
}
