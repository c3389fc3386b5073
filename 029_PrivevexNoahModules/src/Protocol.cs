using System;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Represents a (recorded) <see cref="Protocol"/> to use when analyzing.
    /// A session can have multiple protocols.  Protocols have a list of <see cref="DataTypes"/> that were recorded.
    /// </summary>
    public class Protocol : NoahObjectBase
    {
        private readonly DataTypes _dataTypes;
        private readonly Int16 _number;
        private Protocols _parent;

        /// <summary>
        /// This constructor leaves DataTypes null.
        /// </summary>
        internal Protocol()
        {
        }

        /// <summary>
        /// Deep copy. Each data type is copied through its own Copy, so changes to the copy never
        /// reach the source protocol's data types. Parent is not carried over.
        /// </summary>
        internal Protocol(Protocol clone)
        {
            _number = clone.Number;
            _dataTypes = new DataTypes(this);
            foreach (var dataType in clone.DataTypes)
            {
                DataTypes.Add(dataType.Copy());
            }
        }

        internal Protocol(IProtocol clone)
        {
            int instanceId = Global.Root.InstanceId;
            _number = clone.Code(instanceId);
            _dataTypes = new DataTypes(this);
            // One data type for each format the client lists for a data type code.
            foreach (var dataType in clone.DataTypes(instanceId))
            {
                foreach (short format in dataType.Formats ?? new short[0])
                {
                    DataTypes.Add(new DataType(dataType.Code, format, 0, null));
                }
            }
        }

        public Protocol Copy()
        {
            Protocol copy = new Protocol(this);
            return copy;
        }

        public DataTypes DataTypes
        {
            get { return _dataTypes; }
        }

        public Int16 Number
        {
            get { return _number; }
        }

        public Protocols Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }
    }
}
