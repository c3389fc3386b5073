/*
 * Read-only collection adapter built on CollectionAdapterBase, with ICollection<TIn> as its third
 * type argument and TOut as the item type. IsReadOnly reports true, and Add, Clear and Remove
 * throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Velnelin.Cloud.Common.Public.Model
{
    public class ReadOnlyCollectionAdapter<TIn, TOut> : CollectionAdapterBase<TIn, TOut, ICollection<TIn>>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        
        public override void Add(TOut item)
        {
          throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        
        public override void Clear()
        {
          throw new NotImplementedException();
        }

        /// <summary>
        /// Check this before mutating, because every mutating override here throws.
        /// </summary>
        public override bool IsReadOnly
        {
          [MethodImpl(MethodImplOptions.NoInlining)]
          
          get => true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        
        public override bool Remove(TOut item)
        {
          throw new NotImplementedException();
        }
    }
}
