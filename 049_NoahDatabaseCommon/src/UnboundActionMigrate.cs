/*
 * Mutable data holder for one unbound action. It carries an ID and version number, creation and
 * modification times, the owning user and module, numeric type and format codes, a description,
 * public and private byte payloads, and status flags. Every member is an auto-property with no
 * validation, so each value, including null arrays and strings, is stored exactly as given.
 */
using System;
using System.ComponentModel;

namespace NoahDatabaseCommon
{
    public class UnboundActionMigrate : IUnBoundActionMigrate
    {
        public int ID
        { get; set; }

        public int VersionNo
        { get; set; }

        public DateTime CreateDate
        { get; set; }

        public DateTime LastModifiedDate
        { get; set; }


        public int UserID 
        { get; set; }

        public int ModuleID
        { get; set; }

        public int DevTypeCode
        { get; set; }

        public int DataTypeCode
        { get; set; }

        public int DataFmtCodeStd
        { get; set; }

        public int DataFmtCodePriv
        { get; set; }


        public string Description
        { get; set; }

        public byte[] PublicData
        {get; set;}
        public byte[] PrivateData
        { get; set; }

        public bool Removed 
        { get; set; }
   
        public bool Hidden
        { get; set; }

        /// <summary>
        /// This property is typed as DateTime, unlike the integer IDs and codes above.
        /// </summary>
        public DateTime ActionGroup
        { get; set; }


        public bool IsArchived 
        { get; set; }

    }
}
