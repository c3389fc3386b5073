/*
 * Stores an opaque setup byte array for a manufacturer ID under a string key. The setter keeps the
 * caller's array reference, so later changes the caller makes to that array show through.
 */
using System;

namespace NoahDataObjects
{
    [Serializable]
    public class ManufacturerSetup
    {
        int m_manufacturerID;
        string m_strKey;
        byte[] m_setupData;

        public int ManufacturerID
        {
            get { return m_manufacturerID; }
            set { m_manufacturerID = value; }
        }

        public string Key
        {
            get { return m_strKey; }
            set { m_strKey = value; }
        }

        public byte[] SetupData
        {
            get { return m_setupData; }
            set { m_setupData = value; }
        }
    }
}
