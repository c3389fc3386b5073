using System;
using NoahServerLib;

namespace Privevex.Noah.NoahServerRESTModel.Request
{
    /// <summary>
    /// A page of the activity log (the server's GetHIPAALogs) under the names the client sets.
    /// </summary>
    public class HIPAALogRetrieveRecsRequest : Requests.GetHIPAALogs
    {
        public DateTime StartDT { set { StartDateTime = value; } }
        public DateTime StopDT { set { EndDateTime = value; } }
        public string ObjNextRec { set { ObjectNextRecord = value; } }
    }

    public class PutActionRequestorParams
    {
        public byte[] publicData { get; set; }
        public byte[] privateData { get; set; }
        public NoahDataObjects.FastView fastView { get; set; }
        public NoahDataObjects.Action action { get; set; }
        public opType opType { get; set; }
    }

    public class PutUnboundActionRequestorParams
    {
        public byte[] publicData { get; set; }
        public byte[] privateData { get; set; }
        public NoahDataObjects.UnBoundAction action { get; set; }
        public opType opType { get; set; }
    }

    public class SetPreferenceParams
    {
        public byte[] preference { get; set; }
        public bool allowUpdate { get; set; }
    }
}
