/*
 * Describes one service app event: its event and operation types, an int and a Guid identifier,
 * and optional action data type, session and patient IDs.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    public class ServiceAppEvent
    {
        public ServiceAppEventType Event { get; set; }
        public ServiceAppOperationType Operation { get; set; }
        public int? ActionDataType { get; set; }
        public int ID { get; set; }
        public Guid GuidID { get; set; }
        public int? SessionID { get; set; }
        public int? PatientID { get; set; }
    }
}
