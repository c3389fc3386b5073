using System;
using System.Linq;
using System.Net.Sockets;
using System.Collections;
using System.IO;

namespace NoahDownLoader
{
    /// <summary>
    /// RState - states for the http FSA parser after receiving a get, put, etc. command
    /// </summary>
    internal enum RState
    {   METHOD,
        URL,
        URLPARM,
        URLVALUE,
        VERSION,
        HEADERKEY,
        HEADERVALUE,
        BODY,
        OK
    };

    /// <summary>
    /// This struct is used to store and handle incoming HTTP directives in the upload server 
    /// </summary>
    public struct NoahHttpRequestStruct
    {
        public String Method;           /// Stores thde METHOD verb (GET, PUT, ETC.)
        public string URL;              /// Stores the URL from the HTTP METHOD 
        public string Version;          /// Stores the Version (typically HTTP/1.0
        /// <summary>
        /// Keys and values are parsed from the query string, so a URL without "?" leaves this table
        /// empty.
        /// </summary>
        public Hashtable Args;          /// Stores the URL arguments (The part following the ? in the URL ?id=nnn&type=zzz)
        public bool Execute;
        public Hashtable Headers;       /// Stores the HTTP header values
        /// <summary>
        /// Taken from the header, so BodyData is expected to hold exactly this many bytes once the
        /// body state is done.
        /// </summary>
        public int BodySize;            /// Stores the HTTP Post size (size from the HTTP header  parameter)
        public byte[] BodyData;         /// Stores the HTTP body in a binary array 
    }

    /// <summary>
    /// This struct is used to handle the rsponse od a incoming HTTP reqquest 
    /// </summary>
    public struct NoahHttpResponseStruct
    {
        public int status;
        public string version;
        public Hashtable Headers;
        public int BodySize;
        public byte[] BodyData;

        // The structure is used to handle bith upload and download requests. The FileStream will contain the open filestream of the current request 
        public FileStream fs;
    }

    /// <summary>
    /// Possible status values for the http server 
    /// </summary>
    internal enum RespState
    {
        /// <summary>
        /// Values equal the HTTP status codes, so a cast to int gives the code to write in the
        /// status line.
        /// </summary>
        OK = 200,
        BAD_REQUEST = 400,
        NOT_FOUND = 404
    }
}
