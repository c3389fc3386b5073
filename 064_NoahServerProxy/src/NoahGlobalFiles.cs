/*
 * Describes one global file record that can be shared across remoting boundaries: an identifier, a
 * file type, a version number, created and updated timestamps, and a URL. Every property reads or
 * writes its backing field directly, with no validation or cross-field checks.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using NoahDataInterfaces;

namespace NoahServerProxy
{
    /// <summary>
    /// There is no InitializeLifetimeService override, so the default MarshalByRefObject lease
    /// applies to remote instances.
    /// </summary>
    public class NoahGlobalFiles : MarshalByRefObject
    {
        Guid _noahGlobalFilesId;
        NoahGlobalFilesType _noahGlobalFilesType;
        int _version;
        DateTime _created;
        DateTime _updated;
        String _url;

        public Guid NoahGlobalFilesId
        {
            get { return _noahGlobalFilesId; }
            set { _noahGlobalFilesId = value; }
        }

        public NoahGlobalFilesType FileType
        {
            get { return _noahGlobalFilesType; }
            set { _noahGlobalFilesType = value; }
        }

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// DateTime fields hold DateTime.MinValue until a value is assigned.
        /// </summary>
        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        public DateTime Updated
        {
            get { return _updated; }
            set { _updated = value; }
        }

        public String Url
        {
            get { return _url; }
            set { _url = value; }
        }

    }//End of NoahGlobalFiles
}//End of NoahServerProxy
