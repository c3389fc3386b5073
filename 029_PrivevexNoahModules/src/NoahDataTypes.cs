using System.Collections.Generic;
using NoahDataInterfaces;

namespace Privevex.Noah.Modules
{
	class NoahDataTypes : INoahDataTypes, System.Collections.IEnumerable
	{
		// Methods

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Callers that run foreach over this object get a null enumerator, so the loop faults
			// before any element is read.
			return null;
		}

		// Properties

		public DataType this[int index] => null;

		/// <summary>
		/// Count is always zero while the indexer always returns null, so index loops end without
		/// calling it.
		/// </summary>
		public int Count => 0;
	}
}
