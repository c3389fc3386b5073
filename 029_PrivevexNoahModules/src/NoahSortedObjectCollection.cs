/*
 * Makes every insertion through the virtual Add, including Replace's fallback, go through the
 * AddSorted extension from Privevex.Noah.Linq, with T required to implement IComparable<T>.
 */
using System;
using System.Reflection;
using Privevex.Noah.Linq;

namespace Privevex.Noah.Modules
{
    public abstract class NoahSortedObjectCollection<T> : NoahObjectCollection<T> where T : NoahObjectBase, IComparable<T>
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected NoahSortedObjectCollection()
            : base()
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
