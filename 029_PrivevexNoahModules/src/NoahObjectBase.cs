namespace Privevex.Noah.Modules
{
    /// <summary>
    /// This is the base class for all NoahObject instances. 
    /// </summary>
    public abstract class NoahObjectBase
    {
        /// <summary>
        /// Starts at zero until an internal caller assigns an Id.
        /// </summary>
        private int _id;

        protected NoahObjectBase()
        {
        }

        /// <summary>
        /// Readable by derived types and the assembly, but only this assembly can change it.
        /// </summary>
        protected internal int Id
        {
            get { return _id; }
            internal set { _id = value; }
        }
    }
}
