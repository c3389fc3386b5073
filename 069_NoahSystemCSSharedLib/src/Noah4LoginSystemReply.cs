/*
 * Serializable reply that carries only the enabled flag and the default user ID.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4LoginSystemReply {
		public bool LoginSystemEnabled;
		public int DefaultUserID;
	}
}
