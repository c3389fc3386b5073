namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Represents the <see cref="Protocol"/> that were recorded during a NoAH session.
    /// Unlike most of the <see cref="NoahObjectCollection{T}">collections</see>, this one is a wrapper around the original protocols.
    /// <br/>
    /// You can't <see cref="Add(Privevex.Noah.Modules.Protocol)"/>, <see cref="Remove(Privevex.Noah.Modules.Protocol)"/> or <see cref="Clear"/>.
    /// </summary>
    public class Protocols : NoahObjectCollection<Protocol>
    {
        private Module _parent;

        /// <summary>
        /// Internal contructor for the <see cref="Protocols"/> collection.
        /// </summary>
        internal Protocols()
        {
            // Adding, removing and index assignment are internal to the collection, so its contents
            // are fixed by internal code.
        }

        /// <summary>
        /// The <see cref="Module"/> that has this collection.
        /// </summary>
        public Module Parent
        {
            get { return _parent; }
            // Protocols get this collection as their Parent, not the Module. Setting null only
            // clears the module and leaves each protocol's Parent unchanged.
            internal set
            {
                _parent = value;
                if (value == null)
                    return;

                // Only protocols already in the collection at assignment are linked. Any added
                // later keep whatever Parent they had.
                foreach (var protocol in this)
                {
                    protocol.Parent = this;
                }
            }
        }
    }
}
