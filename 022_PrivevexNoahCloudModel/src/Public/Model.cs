using System;

// The remote host's public model: what its Web API (021) takes and answers, and what its business
// manager (023 IBusinessManager) is called with. It stands in this low assembly because the
// version check in CoreUtil (013 PublicUtil) takes the IdentityContext, and the contracts above
// CoreUtil use it too. Classes that the API only passes through carry no members yet.
namespace Privevex.Noah.Public.Model
{
	/// <summary>
	/// On whose behalf a call runs: the authenticated user, the calling application and the
	/// remote host the call came through
	/// </summary>
	public class IdentityContext
	{
		public IdentityContext(string userName, string appName, Guid remoteHostId)
		{
			UserName = userName;
			AppName = appName;
			RemoteHostId = remoteHostId;
		}

		public string UserName { get; private set; }

		public string AppName { get; private set; }

		public Guid RemoteHostId { get; private set; }
	}

	public class User
	{
		public int Id { get; set; }

		public string UserName { get; set; }

		public string Name { get; set; }

		public string Initials { get; set; }
	}

	/// <summary>
	/// A permission or a data field a mobile app may be granted
	/// </summary>
	public class AppPermission
	{
		public int PermissionID { get; set; }

		public string Name { get; set; }

		public bool Required { get; set; }

		public bool Default { get; set; }

		public bool ReadOnly { get; set; }

		public int MinLength { get; set; }

		public int MaxLength { get; set; }
	}

	public class Manufacturer
	{
		public int Code { get; set; }

		public string Name { get; set; }
	}

	/// <summary>
	/// An installed action converter: the data type and the formats it converts from and to
	/// </summary>
	public class ActionConverter
	{
		public short DataType { get; set; }

		public short FromDataFmt { get; set; }

		public short ToDataFmt { get; set; }
	}

	/// <summary>
	/// The Noah server's settings a mobile app follows
	/// </summary>
	public class NoahServerSettings
	{
		public bool EditOldActionsAllowed { get; set; }

		public bool FastViewsEnabled { get; set; }

		public bool HIPAALogEnabled { get; set; }
	}

	/// <summary>
	/// A piece of JSON data kept by its Guid until it is read back
	/// </summary>
	public class DataChunk
	{
		public Guid Id { get; set; }

		public string JsonData { get; set; }
	}

	/// <summary>
	/// How a mobile app prefers to reach the remote host: on the local network or over the internet
	/// </summary>
	public enum ConnectionPreferenceType
	{
		Local = 0,
		Internet = 1,
	}

	/// <summary>
	/// Where the remote host known by a customer name answers
	/// </summary>
	public class DiscoveryResponse
	{
		public string CustomerName { get; set; }

		public ConnectionPreferenceType ConnectionPreference { get; set; }

		public Uri Address { get; set; }
	}

	public class CheckNameRequest
	{
		public string CustomerName { get; set; }
	}

	public class AppRegInfo
	{
		public int ModuleID { get; set; }
		public string Name { get; set; }
		public string Version { get; set; }
		public int MobileAppType { get; set; }
	}

	public class Patient
	{
	}

	public class PatientSearch
	{
	}

	public class UpdatedPatientsSearchFilter
	{
	}

	public class Session
	{
	}

	public class Action
	{
	}

	public class ActionFilter
	{
	}

	public class ActionSearch
	{
	}

	public class UpdatedActionsSearchFilter
	{
	}

	public class FastView
	{
	}

	public class Notification
	{
	}

	public class NotificationResponse
	{
	}

	public class RemoteHostConfig
	{
	}

	public class NewRemoteHostRequest
	{
	}
}
