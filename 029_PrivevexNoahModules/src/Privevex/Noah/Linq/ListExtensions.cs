using System;
using System.Collections.Generic;

namespace Privevex.Noah.Linq
{
    internal static class ListExtensions
    {
        /// <summary>
        /// Inserts the item after every item that does not sort after it, so the list stays ordered
        /// and equal items keep the order they were added in.
        /// </summary>
        internal static void AddSorted<T>(this List<T> list, T item) where T : IComparable<T>
        {
            int index = list.Count;
            while (index > 0 && list[index - 1].CompareTo(item) > 0)
            {
                index--;
            }
            list.Insert(index, item);
        }
    }
}
