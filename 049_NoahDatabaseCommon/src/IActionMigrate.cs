/*
 * Declares the read-write shape of an action record to be migrated: its ID and session link,
 * creation and modification times, owning user and module, four integer codes, a description,
 * public and private byte payloads, and state flags.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IActionMigrate
	{
        int ID { get; set; }
        int SessionID { get; set; }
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
