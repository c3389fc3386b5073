/*
 * Shaped like PutActionRequest but without a FastView: an opType, an UnboundAction string, and
 * public and private data strings.
 */
using System;
using NoahServerLib;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class PutUnboundAction
    {
        public opType OperationType { get; set; }
        public String UnboundAction { get; set; }
        public string PublicData { get; set; }
        public string PrivateData { get; set; }
    }
}
