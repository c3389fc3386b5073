using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Velnelin.Cloud.Common.Public.Model
{
    /// <summary>
    /// Exposes a collection of TIn items as an ICollection&lt;TOut&gt;, converting each item on the way out.
    /// Derived adapters decide whether and how Add, Clear and Remove reach the inner collection.
    /// </summary>
    public abstract class CollectionAdapterBase<TIn, TOut, TCollection> : ICollection<TOut>
        where TCollection : ICollection<TIn>
    {
        public TCollection Collection { get; set; }

        public Func<TIn, TOut> Converter { get; set; }

        public int Count => Collection.Count;

        public abstract bool IsReadOnly { get; }

        public abstract void Add(TOut item);

        public abstract void Clear();

        public abstract bool Remove(TOut item);

        public bool Contains(TOut item) => this.Contains<TOut>(item, EqualityComparer<TOut>.Default);

        public void CopyTo(TOut[] array, int arrayIndex)
        {
            foreach (TOut item in this)
                array[arrayIndex++] = item;
        }

        public IEnumerator<TOut> GetEnumerator() => Collection.Select(Converter).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
