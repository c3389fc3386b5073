/*
 * Repeats the action record shape of IActionMigrate without IsArchived, and adds a database GUID,
 * a client ID, orphan and updated flags, and a separate ActionID.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaActionMigrate
	{
        int ID { get; set; }
        Guid DBGuid { get; set; }
        int ClientID { get; set; }
        bool Orphan { get; set; }
        bool Updated { get; set; }
        /// <summary>
        /// ActionID sits beside ID, so each record carries two integer keys.
        /// </summary>
        int ActionID { get; set; }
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
	}
}
