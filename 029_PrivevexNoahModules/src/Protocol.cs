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
        internal Protocol(Protocol clone) : base(clone)
        {
            _number = clone.Number;
            _dataTypes = new DataTypes(this);
            foreach (var dataType in clone.DataTypes)
            {
                DataTypes.Add(dataType.Copy());
            }
        }

        internal Protocol(IProtocol clone) : base(clone)
        {
            // The number is narrowed to Int16. Values outside that range do not keep their value.
            _number = (Int16)clone.Number;
            _dataTypes = new DataTypes(this);
            foreach (var dataType in clone.DataTypes)
            {
                // Each item must convert to DataType. The items are added as they are, not copied.
                DataTypes.Add((DataType)dataType);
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
