/*
 * Serializable record that pairs an event type with a count and a start time.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class ExternalEventRequest {
		public ExternalEventType EventType;
		public int ExportedPatients;
		public DateTime EventStartedTime;
	}
}
