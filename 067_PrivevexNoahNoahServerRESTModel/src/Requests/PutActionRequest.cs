/*
 * Request carrying an opType operation, an action string, public and private data strings, and a
 * FastView, both types from NoahServerLib.
 */
using System;
using NoahServerLib;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class PutActionRequest
    {
        public opType OperationType { get; set; }
        public String Action { get; set; }
        public string PublicData { get; set; }
        public string PrivateData { get; set; }
        public FastView FastView { get; set; }
    }
}
