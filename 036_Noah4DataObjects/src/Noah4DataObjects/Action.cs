using System;

namespace Noah4DataObjects
{
    /// <summary>
    /// One stored measurement or record that belongs to a session. It carries public and private
    /// data blobs along with the codes that describe their device, type and format.
    /// </summary>
    public class Action
    {
        #region State Variables

        private int id;
        private int sessionId;
        /// <summary>
        /// Stored dates must fall within SQL Server's datetime range when written, starting from
        /// 1753.
        /// </summary>
        private DateTime createDate;
        private DateTime lastModifiedDate;
        private int userId;
        private int moduleId;
        private int devTypeCode;
        private int dataTypeCode;
        private int dataFmtCodeStd;
        private int dataFmtCodePriv;
        private string description;
        private byte[] publicData;
        private byte[] privateData;
        private bool removed;
        private bool hidden;
        private DateTime actionGroup;
        private bool isArchived;

        /// <summary>
        /// Records whether PublicData is held compressed, so readers know to expand it before use.
        /// </summary>
        private bool compressedPublicBlob;
        private bool compressedPrivateBlob;
        private Guid actionGUID;
        private Guid userGUID;
        /// <summary>
        /// Nullable because an action does not have to belong to a group.
        /// </summary>
        private Guid? actionGroupGUID;
        #endregion

        #region Constructors

        public Action()
        {
            // Marks the action as not yet assigned a database ID.
            id = -1;
        }
        #endregion

        #region Accessors
        public int ID { get { return id; } set { id = value; } }

        public int SessionID { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int UserID { get; set; }
        public int ModuleID { get; set; }
        public int DevTypeCode { get; set; }
        public int DataTypeCode { get; set; }
        public int DataFmtCodeStd { get; set; }
        public int DataFmtCodePriv { get; set; }
        public string Description { get; set; }
        public byte[] PublicData { get; set; }
        public byte[] PrivateData { get; set; }
        public bool Removed { get; set; }
        public bool Hidden { get; set; }
        public DateTime ActionGroup { get; set; }
        public bool IsArchived { get; set; }




        public bool CompressedPublicBlob { get; set; }
        public bool CompressedPrivateBlob { get; set; }


        public Guid ActionGUID { get; set; }
        public Guid UserGUID { get; set; }
        public Guid? ActionGroupGUID { get; set; }





        #endregion

    }
}
