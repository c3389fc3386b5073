using System.Collections;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    internal class Addresses : IAddresses, IEnumerable<Address>, IEnumerable
    {
        public Address this[int index] { get; }
        public int Count { get; }

        public IEnumerator<Address> GetEnumerator()
        {
            // Iteration reads the indexer once per position from zero up to Count minus one, so
            // Count must never exceed what the indexer can serve.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        /// <summary>
        /// The non-generic form forwards to the typed enumerator so both yield the same sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
