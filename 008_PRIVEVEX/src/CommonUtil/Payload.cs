/*
 * Holds the three strings carried in a system-update package's PayLoad.json: Guid, NoahVersion and
 * ServerName. Each starts as an empty string rather than null, and the class is marked
 * [Serializable].
 */
using System;

namespace CommonUtil
{
    [Serializable()]
    public class Payload
    {
        string _guid=string.Empty;
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        string _noahVersion = String.Empty;
        public string NoahVersion
        {
            get { return _noahVersion; }
            set { _noahVersion = value; }
        }

        string _serverName = String.Empty;
        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }          
    }

}
