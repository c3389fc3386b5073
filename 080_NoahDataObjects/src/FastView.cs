/*
 * FastView holds a stored data blob together with its format, version, and create and
 * last-modified dates. FastViewWrapper adds an action ID. The wrapper inherits those fields and
 * also holds a separate FastView reference. The two sets of values are independent, so each must
 * be set on its own.
 */
using System;

namespace NoahDataObjects
{
    [Serializable]
    public class FastView
    {
        DateTime m_createDate;
        byte[] m_data;
        DataFormat m_format;
        DateTime m_lastModifiedDate;
        int m_version;

        public DateTime CreateDate
        {
            get { return m_createDate; }
            set { m_createDate = value; }
        }
        public byte[] Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        public DataFormat Format
        {
            get { return m_format; }
            set { m_format = value; }
        }
        public DateTime LastModifiedDate
        {
            get { return m_lastModifiedDate; }
            set { m_lastModifiedDate = value; }
        }
        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// An unset Format reads as Unknown because enum fields default to 0. The explicit numbers
        /// keep stored values fixed even if members are reordered.
        /// </summary>
        public enum DataFormat
        {
            Unknown = 0,
            Pdf = 1,
            Rtf = 2,
            Jpg = 3,
            FlowDocument = 4
        }
    }

    [Serializable]
    public class FastViewWrapper : FastView
    {
        int m_actionID;
        FastView m_fastView;

        public int ActionID
        {
            get { return m_actionID; }
            set { m_actionID = value; }
        }

        public FastView FastView
        {
            get { return m_fastView; }
            set { m_fastView = value; }
        }
    }
}
