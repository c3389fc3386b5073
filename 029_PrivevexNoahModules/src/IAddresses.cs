/*
 * An indexed, countable collection of Address that supports both generic and non-generic
 * enumeration.
 */
namespace Privevex.Noah.Modules
{
    using System.Collections;
    using System.Collections.Generic;

    internal interface IAddresses : IEnumerable<Address>, IEnumerable
    {
        Address this[int index] { get; }
        int Count { get; }
    }
}
