/*
 * A non-generic enumerable of DataType with an integer indexer and Count.
 */
namespace Privevex.Noah.Modules
{
    using System.Collections;

    internal interface INoahDataTypes : IEnumerable
    {
        DataType this[int index] { get; }
        int Count { get; }
    }
}
