/*
 * Holds one action record as settable properties with no behaviour: its timestamps, format,
 * data-type and device codes, module, session and user IDs, the hidden, removed and archived
 * flags, and the PrivateData and PublicData byte arrays.
 */
using System;

namespace Noah4_Nha_importer
{
    public class Noah4Action
    {
        public DateTime ActionGroup { get; set; }
        public DateTime CreateDate { get; set; }
        public short DataFmtCodePriv { get; set; }
        public short DataFmtCodeStd { get; set; }
        public short DataTypeCode { get; set; }
        public string Description { get; set; }
        public short DevTypeCode { get; set; }
        public bool Hidden { get; set; }
        public int ID { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int ModuleID { get; set; }
        public byte[] PrivateData { get; set; }
        public byte[] PublicData { get; set; }
        public bool Removed { get; set; }
        public int SessionID { get; set; }
        public int UserID { get; set; }
        public bool IsArchived { get; set; }
    }
}
