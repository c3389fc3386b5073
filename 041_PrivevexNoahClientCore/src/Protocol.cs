/*
 * Holds a protocol's code and its list of data-type descriptors, filled either by the two-argument
 * constructor or by Initialize from a server-side protocol object, and hands both back through the
 * IProtocol methods.
 */
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace Privevex.Noah.ClientCore
{
    public class Protocol : RemoteByRef, IProtocol, IFactory
    {
        internal List<IDataDescr> m_DataTypes;
        internal short m_Code;
#region Constructor(s)
        /// <summary>
        /// The list stays null and the code zero until Initialize runs.
        /// </summary>
        public Protocol() 
        {
        }
        public Protocol( short ProtocolCode, List<IDataDescr> Types ) 
        {
            m_Code = ProtocolCode;
            m_DataTypes = Types;
        }
#endregion
#region IFactory Members
        public void Initialize(object o)
        {
            // A protocol of the server's global objects: its code and the codes of its data types.
            NoahDataInterfaces.IProtocol p = (NoahDataInterfaces.IProtocol)o;
            m_Code = p.Code;
            m_DataTypes = new List<IDataDescr>();
            // A null code array yields an empty list; each code becomes a descriptor with no
            // formats.
            foreach (short code in p.DataTypes ?? new short[0])
                m_DataTypes.Add(new DataDescr { Code = code, Formats = new short[0] });
        }
#endregion
#region IProtocol Members
        /// <summary>
        /// InstanceID is ignored, and callers get the stored list itself, so changes they make show
        /// here too.
        /// </summary>
        public List<IDataDescr> DataTypes(int InstanceID)
        {
            return m_DataTypes;
        }
        public short Code(int InstanceID)
        {
            return m_Code;
        }
#endregion
    }
}
