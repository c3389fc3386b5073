namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The modules registered with the NOAH client.
    /// </summary>
    public class Modules : NoahObjectCollection<Module>
    {
        private readonly GlobalObjects _parent;
        private ModuleFilter _filter;

        internal Modules(GlobalObjects parent)
        {
            _parent = parent;
        }

        internal GlobalObjects Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// The filter the collection shows the modules of (null: all).
        /// </summary>
        public ModuleFilter Filter
        {
            get { return _filter; }
            set
            {
                if (_filter != null)
                    _filter.Parent = null;
                _filter = value;
                if (value != null)
                    value.Parent = this;
                else
                    FilterPredicate = null;
            }
        }
    }
}
