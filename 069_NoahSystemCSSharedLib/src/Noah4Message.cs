/*
 * Serializable message record with two string IDs, a numeric ID, a report time, a group and a
 * severity.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4Message {
		public int ID;
		public DateTime ReportDateTime;
		public string MessageID;
		public string ShortMessageID;
		public int MessageGroup;
		public int Severity;
	}
}
