/*
 * Serializable request that names a user ID and asks whether imported values are wanted.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4UserRequest {
		public int ID;
		public bool GetImportedValues;
	}
}
