/*
 * Wraps a private list of Address items as a read-only collection, reachable by index and by
 * foreach.
 */
using System.Collections;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    internal class Addresses : IAddresses, IEnumerable<Address>, IEnumerable
    {
        private readonly List<Address> _items = new List<Address>();

        /// <summary>
        /// Passes through List indexing, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Address this[int index] { get { return _items[index]; } }
        public int Count { get { return _items.Count; } }

        public IEnumerator<Address> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
