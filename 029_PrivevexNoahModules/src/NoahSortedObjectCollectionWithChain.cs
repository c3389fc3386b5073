/*
 * Gives the parent-and-chain collection the same sorted insertion as NoahSortedObjectCollection.
 * Overriding Add sends each insertion, including InternalAdd in Actions and Replace's fallback, to
 * AddSorted. The logic is repeated here because C# allows only one base class.
 */
using System;
using System.Reflection;
using Privevex.Noah.Linq;

namespace Privevex.Noah.Modules
{
    public abstract class NoahSortedObjectCollectionWithChain<T, P> : NoahObjectCollectionWithChain<T, P>
        where T : NoahObjectBase, IComparable<T>, IChain
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal NoahSortedObjectCollectionWithChain()
            : base()
        {
        }

        protected NoahSortedObjectCollectionWithChain(P parent)
            : base(parent)
        {
        }

        private void SortedAdd(T item)
        {
            items.AddSorted(item);
        }

        protected internal override void Add(T item)
        {
            SortedAdd(item);
        }
    }
}
