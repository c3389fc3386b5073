using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// Describes one data exchange protocol through IProtocol. Each query takes an instance ID, and
    /// instances can also be set up through IFactory.Initialize.
    /// </summary>
    public class Protocol : RemoteByRef, IProtocol, IFactory
    {
        /// <summary>
        /// Internal, so any type in this assembly can read or replace these fields directly.
        /// </summary>
        internal List<IDataDescr> m_DataTypes;
        internal short m_Code;
#region Constructor(s)
        public Protocol() 
        {
        }
        public Protocol( short ProtocolCode, List<IDataDescr> Types ) 
        {
        }
#endregion
#region IFactory Members
        public void Initialize(object o)
        {
        }
#endregion
#region IProtocol Members
        public List<IDataDescr> DataTypes(int InstanceID)
        {
            return default(List<IDataDescr>);
        }
        public short Code(int InstanceID)
        {
            return default(short);
        }
#endregion
    }
}
