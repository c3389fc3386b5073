/*
 * Declares an unbound action record that mirrors IActionMigrate field for field, except that a
 * VersionNo integer stands where IActionMigrate has SessionID.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IUnBoundActionMigrate
    {
        int ID { get; set; }
        int VersionNo { get; set; }
        DateTime CreateDate { get; set; }
        DateTime LastModifiedDate { get; set; }
        int UserID { get; set; }
        int ModuleID { get; set; }
        int DevTypeCode { get; set; }
        int DataTypeCode { get; set; }
        int DataFmtCodeStd { get; set; }
        int DataFmtCodePriv { get; set; }
        string Description { get; set; }
        byte[] PublicData { get; set; }
        byte[] PrivateData { get; set; }
        bool Removed { get; set; }
        bool Hidden { get; set; }
        DateTime ActionGroup { get; set; }
        bool IsArchived { get; set; }
    }
}
