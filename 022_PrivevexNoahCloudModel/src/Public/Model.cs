using System;
using System.Collections.Generic;

// The remote host's public model: what its Web API (021) takes and answers, and what its business
// manager (023 IBusinessManager) is called with. It stands in this low assembly because the
// version check in CoreUtil (013 PublicUtil) takes the IdentityContext, and the contracts above
// CoreUtil use it too. Classes that the API only passes through carry no members.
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

	/// <summary>
	/// A patient of the Noah server; Id 0 for one not stored yet
	/// </summary>
	public class Patient
	{
		public int Id { get; set; }

		public Guid PatientGuid { get; set; }

		public string PatientNo { get; set; }

		public string FirstName { get; set; }

		public string MiddleName { get; set; }

		public string LastName { get; set; }

		public DateTime BirthDate { get; set; }

		public short Gender { get; set; }

		public DateTime CreateDate { get; set; }
	}

	/// <summary>
	/// One page of the patients a search finds (page size 0: all of them) and how many it finds in all
	/// </summary>
	public class PatientSearch
	{
		public int Page { get; set; }

		public int PageSize { get; set; }

		public int TotalCount { get; set; }

		public List<Patient> Patients { get; set; }
	}

	public class UpdatedPatientsSearchFilter
	{
		public string StartDateTime { get; set; }

		public string EndDateTime { get; set; }

		public int Page { get; set; }

		public int PageSize { get; set; }
	}

	public class Session
	{
		public int Id { get; set; }

		public int PatientId { get; set; }

		public DateTime CreateDate { get; set; }
	}

	/// <summary>
	/// An action (a measurement, a fitting, ...) of a session: its data type and format, and its data
	/// </summary>
	public class Action
	{
		public int Id { get; set; }

		public int SessionId { get; set; }

		public Guid ActionGuid { get; set; }

		public int ModuleId { get; set; }

		public int UserId { get; set; }

		public short DataType { get; set; }

		public short DataFmtStd { get; set; }

		public short DataFmtExt { get; set; }

		public short DeviceType { get; set; }

		public string Description { get; set; }

		public DateTime CreateDate { get; set; }

		public DateTime LastModifiedDate { get; set; }

		public bool Hidden { get; set; }

		public byte[] PublicData { get; set; }

		public byte[] PrivateData { get; set; }
	}

	/// <summary>
	/// The data types of the actions wanted
	/// </summary>
	public class ActionFilter
	{
		public int[] DataTypes { get; set; }
	}

	public class ActionSearch
	{
	}

	public class UpdatedActionsSearchFilter
	{
		public string StartDateTime { get; set; }

		public string EndDateTime { get; set; }

		public int[] DataTypes { get; set; }

		public int Page { get; set; }

		public int PageSize { get; set; }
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

	/// <summary>
	/// A remote host and the customer names it is reached by
	/// </summary>
	public class RemoteHostConfig
	{
		public Guid RemoteHostId { get; set; }

		public List<string> CustomerNames { get; set; }
	}

	/// <summary>
	/// Provisions a remote host under a customer name
	/// </summary>
	public class NewRemoteHostRequest
	{
		public Guid RemoteHostId { get; set; }

		public string CustomerName { get; set; }
	}
}
