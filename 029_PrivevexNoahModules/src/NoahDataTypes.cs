using System.Collections.Generic;
using NoahDataInterfaces;

namespace Privevex.Noah.Modules
{
	/// <summary>
	/// The data types NOAH knows, one for each format of each data type code.
	/// </summary>
	class NoahDataTypes : INoahDataTypes, System.Collections.IEnumerable
	{
		// Methods

		public System.Collections.IEnumerator GetEnumerator()
		{
			return Global.GlobalObjects.NoahDataTypes.GetEnumerator();
		}

		// Properties

		public DataType this[int index] => Global.GlobalObjects.NoahDataTypes[index];

		public int Count => Global.GlobalObjects.NoahDataTypes.Count;
	}
}
