/*
 * A serializable comment record holding a version, a name, a text and a last-modified date.
 * ReportComments stores it with BinaryFormatter under a data key and reads it back.
 */
namespace BusinessSystemPrintLibrary
{
    using System;

    [Serializable]
    public class Comment
    {
        #region Class nembers
        ushort _version;
        string _commentName;
        string _commentText;

        /// <summary>
        /// NonSerialized, so this field is not stored. A deserialized comment has 0 here, and
        /// LoadAllComments then sets it to the comment's position in the key list; the constructor
        /// starts it at -1.
        /// </summary>
        [NonSerialized] public int id;
        public DateTime lastModifiedDate;

        #endregion Class members

        #region Constructors

        public Comment()
        {
            this._version = 1;
            this._commentName = string.Empty;
            this._commentText = string.Empty;

            this.id = -1;
            this.lastModifiedDate = DateTime.MinValue;
        }
        #endregion Constructors

        #region Properties
        public ushort Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string CommentName
        {
            get { return _commentName; }
            set { _commentName = value; }
        }

        public string CommentText
        {
            get { return _commentText; }
            set { _commentText = value; }
        }
        #endregion Properties
    }
}
