/*
 * Serializable patient query that carries columns, sort and search settings, an ID list, paging
 * values and a user ID.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4GetPatients {
		public string[] Columns;
		public SortColumn[] SortColumns;

		public SearchColumn Search;
		public int[] InIDs;
		public int PageSize;
		public int Page;
		public bool SortByRecentActionActivity;
		public int UserID;
	}
}
