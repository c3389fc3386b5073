/*
 * Data carriers marked [Serializable] so they can be serialized when passed between server and
 * clients: a data processing agreement, a stub request's process id, connection GUID and client
 * version, a description of a connected client, and a notify record whose extra payload is a byte
 * array. Only the agreement has behaviour: it is read from the configuration folder. The other
 * types are property bags.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.Remoting.Lifetime;
using interop.NoahErrorDef;
using System.Runtime.Remoting.Channels;
using log4net;
using CommonUtil;
using PRIVEVEX.Noah.CommonUtil;

namespace NoahServerLib
{
    [Serializable]
    public class DataProcessingAgreement
    {
        public int DocumentVersionNumber { get; set; }
        public int CountryLCID { get; set; }
        public int LanguageLCID { get; set; }
        public byte[] TheDocument { get; set; }
        public string AcceptCode { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// The agreement published with the server: DataProcessingAgreement.txt in the configuration
        /// folder; null when it cannot be had.
        /// </summary>
        public static DataProcessingAgreement GetDataProcessingAgreement()
        {
            string path = Path.Combine(Util.GetNoahDataPathConfigFiles(), "DataProcessingAgreement.txt");
            if (!File.Exists(path))
                return null;
            byte[] document = File.ReadAllBytes(path);
            // The raw bytes are kept in TheDocument and also decoded as UTF-8 into Text. Version,
            // LCIDs and AcceptCode stay 0 or null.
            return new DataProcessingAgreement { TheDocument = document, Text = Encoding.UTF8.GetString(document) };
        }
    }
    [Serializable]
    public class GetNewStubParametersInfo
    {
        public int remoteProcessID { get; set; }
        public Guid connectionGUID { get; set; }
        public string clientVersion { get; set; }
    }
    [Serializable]
    public class ConnectedClientInfo : MarshalByRefObject
    {
        public string ComputerName { get; set; }
        public string IPAddress { get; set; }
        public int ProcessID { get; set; }
        public int PatientId { get; set; }
        public ConnectedClientType ClientType { get; set; }
    }
    /// <summary>
    /// Carries the same event fields as NotifyEventArgs, without the transaction ones, but types
    /// Param4 as a byte array rather than an object.
    /// </summary>
    [Serializable]
    public class NotifyEventArgsByteParam4
    {
        public EventType EventType { get; set; }
        public Int32 bUnBound { get; set; }
        public Int32 ModuleID { get; set; }
        public Int32 ManufacturerID { get; set; }
        public Int32 Reason { get; set; }
        public Int32 Success { get; set; }
        public Int32 Cookie { get; set; }
        public Int32 UserID { get; set; }
        public Int32 PatientID { get; set; }
        public Int32 ActionID { get; set; }
        public Int32 SessionID { get; set; }
        public Int32 Param1 { get; set; }
        public Int32 Param2 { get; set; }
        public Int32 Param3 { get; set; }
        public byte[] Param4 { get; set; }
    }
}
