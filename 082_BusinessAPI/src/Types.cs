using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Privevex.Noah.ClientIF;
using Common = Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The user logged in at this NOAH client.
    /// </summary>
    public class NoahClientUser
    {
        internal NoahClientUser(IUser u)
        {
            UserID = u.UserID;
            Name = u.Name;
            Initials = u.Initials;
        }

        public int UserID { get; private set; }
        public string Name { get; private set; }
        public string Initials { get; private set; }
    }

    public class ActionCategory : Common.ActionCategory
    {
    }

    public class Manufacturers : System.Collections.Generic.List<Common.Manufacturer>
    {
        internal Manufacturers(System.Collections.Generic.IEnumerable<Common.Manufacturer> manufacturers)
            : base(manufacturers)
        {
        }
    }

    /// <summary>
    /// A patient that could not be locked, and who holds it.
    /// </summary>
    public class PatientLockFail
    {
        public int PatientID { get; set; }
        public int LockedByUserID { get; set; }
    }

    /// <summary>
    /// An activity of the log itself (an archive read, ...) written to the activity log.
    /// </summary>
    public class ActInfPhaLog
    {
        public string ComputerName { get; set; }
        public string Activity { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// A PC connected to the server, and the patient it has open (-1: none).
    /// </summary>
    public class ConnectedPcClient
    {
        public string ComputerName { get; set; }
        public string IpAddress { get; set; }
        public int ProcessId { get; set; }
        public int PatientId { get; set; }
    }

    /// <summary>
    /// A manufacturer's own data, kept by the client under string keys (GetManufacturerFactory).
    /// </summary>
    public class ManufacturerData
    {
        private readonly INoahClient m_Client;
        private readonly int m_InstanceID;
        private readonly int m_ManufacturerID;

        internal ManufacturerData(INoahClient client, int instanceID, int manufacturerID)
        {
            m_Client = client;
            m_InstanceID = instanceID;
            m_ManufacturerID = manufacturerID;
        }

        /// <summary>
        /// The data GetManufacturerData read last.
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// The keys, as a serialized string[].
        /// </summary>
        public byte[] GetDataKeys()
        {
            string[] keys = m_Client.GetManufacturerSetupKeys(m_InstanceID, m_ManufacturerID) ?? new string[0];
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, keys);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Null when there is no data under the key.
        /// </summary>
        public byte[] GetData(string key)
        {
            IManufacturerSetup[] s = m_Client.GetManufacturerSetup(m_InstanceID, m_ManufacturerID, new string[] { key });
            IManufacturerSetup found = s == null ? null : s.FirstOrDefault(x => x != null && x.Key == key);
            return found == null ? null : found.Data;
        }

        public void PutData(string key, byte[] data)
        {
            m_Client.PutManufacturerSetup(m_InstanceID, new IManufacturerSetup[] { new ManufacturerSetupData { ManufacturerID = m_ManufacturerID, Key = key, Data = data } });
        }

        public void DeleteData(string key)
        {
            m_Client.DeleteManufacturerSetup(m_InstanceID, m_ManufacturerID, key);
        }

        // The calls with result codes; every caller passes 1, 1 as the first two arguments,
        // which select nothing here.

        /// <summary>
        /// 1: stored, 0: not.
        /// </summary>
        public int SaveManufacturerData(int type, int version, string key, byte[] data)
        {
            try
            {
                PutData(key, data);
                return 1;
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("ManufacturerData.SaveManufacturerData: {0}", e);
                return 0;
            }
        }

        /// <summary>
        /// 1: found (Data holds it), 0: no data under the key.
        /// </summary>
        public int GetManufacturerData(int type, int version, string key)
        {
            Data = GetData(key);
            return Data == null ? 0 : 1;
        }

        /// <summary>
        /// 0: deleted, -1: failed.
        /// </summary>
        public int DeleteManufacturerData(int type, int version, string key)
        {
            try
            {
                DeleteData(key);
                return 0;
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("ManufacturerData.DeleteManufacturerData: {0}", e);
                return -1;
            }
        }
    }
}
