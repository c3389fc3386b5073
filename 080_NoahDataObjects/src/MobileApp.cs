/*
 * Plain settable data holder for a mobile app's module, version, type, name, acceptance state and
 * requirement strings; the Serializable attribute lets .NET runtime serializers include it.
 */
using System;

namespace NoahDataObjects
{
	[Serializable]
	public class MobileApp
	{
		public int ModuleID { get; set; }

		public string Version { get; set; }

		public AppType MobileAppType { get; set; }

		public string Name { get; set; }

		public AcceptState AcceptState { get; set; }

		public string ActiveRequirements { get; set; }

		public string PendingRequirements { get; set; }
	}
}
