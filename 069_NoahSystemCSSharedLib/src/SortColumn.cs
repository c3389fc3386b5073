/*
 * Serializable column name with a descending flag, and a column name paired with a search string.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class SortColumn {
		public string Column;
		public bool SortDesc;
	}

	[Serializable]
	public class SearchColumn {
		public string Column;
		public string SearchString;
	}
}
