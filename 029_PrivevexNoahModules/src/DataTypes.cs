using System.Collections.Generic;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The data types a protocol records or a module can make or show.
    /// </summary>
    public class DataTypes : NoahObjectCollection<DataType>
    {
        private readonly Protocol _parent;

        internal DataTypes()
        {
        }

        internal DataTypes(Protocol parent)
        {
            _parent = parent;
        }

        public Protocol Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// A collection of copies of the given data types (none for null).
        /// </summary>
        internal static DataTypes FromCollection(IEnumerable<DataType> source)
        {
            DataTypes result = new DataTypes();
            if (source != null)
            {
                foreach (DataType dataType in source)
                {
                    result.Add(dataType.Copy());
                }
            }
            return result;
        }
    }
}
