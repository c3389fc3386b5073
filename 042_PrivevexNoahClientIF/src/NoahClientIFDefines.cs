/*
 * Holds the data carried between a client app and its host: an app's data-access needs, event
 * arguments, patient setup records, license details, a version number and database blob sizes. It
 * also holds connection helper classes built on .NET Remoting IPC channels. Most types are plain
 * property or field bags, filled through constructors or setters, and they share no state with
 * each other. NoahVersion holds most of the logic: it formats its four parts as a dotted string
 * and packs them into one long value that compares as a number.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;

namespace Privevex.Noah.ClientIF
{
	/// <summary>
	/// Marked Serializable, so a remoting call passes a copy of this object by value rather than a
	/// reference to it.
	/// </summary>
	[Serializable]
	public class AppDataRequirements
	{
		string _version;
		int[] _readDataTypeCodes;
		int[] _writeDataTypeCodes;
		int[] _messageDataTypeCodes;
		int[] _messageManufacturers;
		int[] _messageTypes;
		NCAppAccessLevel _readPatientData;
		bool _writePatientData;
		bool _messagePatientData;

		/// <summary>
		/// Copies each argument into its property. The arrays are kept by reference, not cloned, so
		/// later changes to an array the caller passed show through here. A null array is stored as
		/// null.
		/// </summary>
		public AppDataRequirements(int moduleID, string version, int[] readDataTypeCodes, int[] writeDataTypeCodes, int[] messageDataTypeCodes, int[] messageManufacturers, int[] messageTypes, NCAppAccessLevel readPatientData, bool writePatientData, bool messagePatientData)
		{
			Version = version;
			ReadDataTypeCodes = readDataTypeCodes;
			WriteDataTypeCodes = writeDataTypeCodes;
			MessageDataTypeCodes = messageDataTypeCodes;
			MessageManufacturers = messageManufacturers;
			MessageTypes = messageTypes;
			ReadPatientData = readPatientData;
			WritePatientData = writePatientData;
			MessagePatientData = messagePatientData;
		}
		public String Version
		{
			get;
			set;
		}
		public int[] ReadDataTypeCodes
		{
			get;
			set;
		}
		public int[] WriteDataTypeCodes
		{
			get;
			set;
		}
		public int[] MessageDataTypeCodes
		{
			get;
			set;
		}
		public int[] MessageManufacturers
		{
			get;
			set;
		}
		public int[] MessageTypes
		{
			get;
			set;
		}
		/// <summary>
		/// Unlike the write and message flags, read access is a graded NCAppAccessLevel rather than
		/// a yes/no bool.
		/// </summary>
		public NCAppAccessLevel ReadPatientData
		{
			get;
			set;
		}
		public bool WritePatientData
		{
			get;
			set;
		}
		public bool MessagePatientData
		{
			get;
			set;
		}
	}


	public class NCAppRemoting
	{
		public string BSServerDataPortName;

		public String BSNoahAppPortName(NoahAppType nat)
		{
			return null;
		}

		public bool CanConnectBS(string PortName)
		{
			return true;
		}

		public bool RequestBSConnectNC(string PortName)
		{
			return true;
		}
	}

	/// <summary>
	/// Derives from MarshalByRefObject, so a remote caller works through a proxy, and calls run in
	/// the process that owns the instance rather than on a copy.
	/// </summary>
	[Serializable]
	public class BSServerData : MarshalByRefObject
	{
		/// <summary>
		/// Static, so one callback is shared by every instance in the process, and assigning it
		/// replaces any earlier handler.
		/// </summary>
		public static RequestBSConnectNCDel RequestBSConnectNCCallback;
		public bool CanConnectBS()
		{
			return true;
		}

		public bool RequetBSConnectNC()
		{
			return true;
		}
	}

	public class NCAppConnect
	{
		private IpcServerChannel m_memchannel = null;

		public object Connect(string ServerPortName, Type type)
		{
			return null;
		}

		public void Disconnect()
		{
		}
	}

	public class NCAppRemoteServer
	{
		private IpcServerChannel m_memchannel = null;

		public NCAppRemoteServer()
		{
		}


		public void Initialize(string portName, Type type)
		{
		}

		public void Uninitialize()
		{

		}
	}
	/// <summary>
	/// Several properties are aliases: NoahEvent and EType both read EventType, and NoahObject
	/// reads Param4. Setting EventType or Param4 therefore changes what those aliases return.
	/// </summary>
	[Serializable]
	public class NCEventArgs : INCEventArgs
	{
		NCEventType _et;
		int _UpdatedID;
		int _ActionId;
		int[] _ActionIds;
		int _PatientId;
		int _SessionId;
		int _ManufacturerID;
		int _ModuleId;
		int _UserId;
		int _RunningModuleHandle;
		string _description;
		int _Param1;
		int _Param2;
		int _Param3;
		object _Param4;
		int _StatusUpdateID;
		int _TransactionID;
		int _TransactionItemID;

		
		/// <summary>
		/// Leaves every property at its default: ints 0, references null and EventType at the
		/// enum's zero value.
		/// </summary>
		public NCEventArgs()
		{
		}

		public NCEventArgs(NCEventType et)
		{
			EventType = et;
		}

		public NCEventArgs(NCEventType et, int _ActionId, int _SessionId)
		{
			EventType = et;
			ActionId = _ActionId;
			SessionId = _SessionId;
		}

		/// <summary>
		/// Chains to the three-argument constructor so the event type, action and session are set
		/// the same way, then adds the patient. For example, (et, 5, 7, 9) gives ActionId 5,
		/// SessionId 7 and PatientId 9, and every other member keeps its default.
		/// </summary>
		public NCEventArgs(NCEventType et, int _ActionId, int _SessionId, int _PatientId)
			: this(et, _ActionId, _SessionId)
		{
			PatientId = _PatientId;
		}

		/// <summary>
		/// Has the same effect as assigning InstanceID directly.
		/// </summary>
		public void SetInstanceID(int IID)
		{
			InstanceID = IID;
		}
		public int InstanceID { get; set; }
		public NCEventType NoahEvent { get { return EventType; } }
		public object NoahObject { get { return Param4; } }
		public NCEventType EType { get { return EventType; } }
		public int MessageID { get; set; }
		public int CallerID { get; set; }
		public int ToolID { get; set; }
		public int SystemID { get; set; }
		public int Receiver { get; set; }
		public bool Cancel { get; set; }
		public int ErrorNo { get; set; }
		public int DBMode { get; set; }
		public int BlockStart { get; set; }
		public int BlockEnd { get; set; }
		public string BlockKeys { get; set; }
		public int WorkReq { get; set; }
		public object CallerContext { get; set; }
		public object Data { get; set; }
		public int Status { get; set; }
		public string ToolName { get; set; }

		public NCEventType EventType
		{
			get;
			set;
		}
		public int UpdatedID
		{
			get;
			set;
		}
		public int ActionId
		{
			get;
			set;
		}
		public int[] ActionIds
		{
			get;
			set;
		}
		public int PatientId
		{
			get;
			set;
		}
		public int SessionId
		{
			get;
			set;
		}
		public int ManufacturerID
		{
			get;
			set;
		}
		public int ModuleId
		{
			get;
			set;
		}
		public int UserId
		{
			get;
			set;
		}
		public int RunningModuleHandle
		{
			get;
			set;
		}
		public string Description
		{
			get;
			set;
		}
		public int Param1
		{
			get;
			set;
		}
		public int Param2
		{
			get;
			set;
		}
		public int Param3
		{
			get;
			set;
		}
		public object Param4
		{
			get;
			set;
		}
		public int StatusUpdateID
		{
			get;
			set;
		}
		public int TransactionID
		{
			get;
			set;
		}
		public int TransactionItemID
		{
			get;
			set;
		}
	}
	/// <summary>
	/// Uses public fields rather than properties. Setup holds raw setup bytes that nothing in this
	/// type reads.
	/// </summary>
	[Serializable]
	public class PatientSetup
	{
		public int ID;
		public DateTime CreateDate;
		public int PatientId;
		public int ModuleId;
		public byte[] Setup;
	}
	/// <summary>
	/// SuspiciousExpireDate is nullable, so a license can carry no expiry date at all. The other
	/// members are plain fields with no checks.
	/// </summary>
	[Serializable]
	public class LicenseInfo
	{
		public string EndUserFirstName;
		public string EndUserLastName;
		public string EndUserAddress1;
		public string EndUserAddress2;
		public string EndUserCity;
		public string EndUserCompany;
		public string EndUserCountry;
		public string EndUserEMail;
		public string EndUserFax;
		public string EndUserPhone;
		public string EndUserProvince;
		public string EndUserZip;
		public int LicenseeSalesPersonID;
		public int LicenseeManufacturerID;
		public string N3SerialNumber;
		public int N3DaysLeft;
		public Int16 N3LicenseType;
		public Int32 MaxNumberOfConcurrentUsers;
		public bool Blacklisted;
		public bool Suspicious;
		public DateTime? SuspiciousExpireDate;
	}
	[Serializable]
	public class NoahVersion
	{
		int _FileMajorPart;
		int _FileMinorPart;
		int _FileBuildPart;
		int _FilePrivatePart;
		string _patchVersion;

		public NoahVersion()
		{
		}

		public NoahVersion(int fileMajorPart, int fileMinorPart, int fileBuildPart, int filePrivatePart, string patchVersion)
		{
			FileMajorPart = fileMajorPart;
			FileMinorPart = fileMinorPart;
			FileBuildPart = fileBuildPart;
			FilePrivatePart = filePrivatePart;
			PatchVersion = patchVersion;
		}

		public override string ToString()
		{
			string s = String.Format("{0}.{1}.{2}.{3}", FileMajorPart, FileMinorPart, FileBuildPart, FilePrivatePart);
			return String.IsNullOrEmpty(PatchVersion) ? s : s + " " + PatchVersion;
		}

		/// <summary>
		/// 16 bits a part, major part highest, so packed versions compare as numbers.
		/// </summary>
		public long ToPackedVersion()
		{
			return ((long)(FileMajorPart & 0xFFFF) << 48) | ((long)(FileMinorPart & 0xFFFF) << 32) | ((long)(FileBuildPart & 0xFFFF) << 16) | (long)(FilePrivatePart & 0xFFFF);
		}
		/// <summary>
		/// The setters are private, and only the five-argument constructor assigns the parts.
		/// </summary>
		public int FileMajorPart
		{
			get;
			private set;
		}
		public int FileMinorPart
		{
			get;
			private set;
		}
		public int FileBuildPart
		{
			get;
			private set;
		}
		public int FilePrivatePart
		{
			get;
			private set;
		}
		public string PatchVersion
		{
			get;
			private set;
		}
	}
	/// <summary>
	/// All sizes are set once in the constructor, since every setter is private.
	/// </summary>
	[Serializable]
	public class DatabaseBlobs
	{
		int _PublicDataSize;
		int _PrivateDataSize;
		int _ClientSetupSize;
		int _UserSetupSize;
		int _ManufacturerSetupSize;
		int _FastViewSize;
		int _PatientSetupSize;

		public DatabaseBlobs(int publicDataSize, int privateDataSize, int clientSetupDataSize, int userSetupDataSize, int manufacturerBlobSize, int fastViewSize, int? patientSetupDataSize = null)
		{
			PublicDataSize = publicDataSize;
			PrivateDataSize = privateDataSize;
			ClientSetupSize = clientSetupDataSize;
			UserSetupSize = userSetupDataSize;
			ManufacturerSetupSize = manufacturerBlobSize;
			FastViewSize = fastViewSize;
			// The patient setup size is optional, and an omitted or null value becomes 0. For
			// example, new DatabaseBlobs(1, 2, 3, 4, 5, 6) has PatientSetupSize 0.
			PatientSetupSize = patientSetupDataSize ?? 0;
		}
		public int PublicDataSize
		{
			get;
			private set;
		}
		public int PrivateDataSize
		{
			get;
			private set;
		}
		public int ClientSetupSize
		{
			get;
			private set;
		}
		public int UserSetupSize
		{
			get;
			private set;
		}
		public int ManufacturerSetupSize
		{
			get;
			private set;
		}
		public int FastViewSize
		{
			get;
			private set;
		}
		public int PatientSetupSize
		{
			get;
			private set;
		}
	}
}
