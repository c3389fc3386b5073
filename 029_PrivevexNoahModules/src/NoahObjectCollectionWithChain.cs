/*
 * Adds a parent of type P to the object collection and passes requests along its items as a chain.
 */
using System.Reflection;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    public abstract class NoahObjectCollectionWithChain<T, P> : NoahObjectCollection<T>
        where T : NoahObjectBase, IChain
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private P _parent;

        protected internal P Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }

        internal NoahObjectCollectionWithChain()
            : base()
        {
        }

        protected NoahObjectCollectionWithChain(P parent)
            : base()
        {
            Parent = parent;
        }

        internal bool HandleRequest(INCEventArgs args)
        {
            // Items are asked in list order over the full list, ignoring any filter, and the first
            // one that returns true ends the search. False means no item took the request.
            foreach (T noahObject in items)
            {
                if (noahObject.HandleRequest(args))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
