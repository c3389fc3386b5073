/*
 * Serializable data-transfer classes for patients, sessions, actions, modules, configuration,
 * notifications and database information, each made of public fields or properties with no logic
 * beyond simple property aliases. Several nest others: patient-action bundles and sessions carry
 * Noah4Action arrays or lists, and Noah4BundledActionRefs groups Noah4ActionRefs. Every class is
 * marked Serializable, so runtime serialization writes their fields, and a field whose type is not
 * serializable, such as one from NoahDataObjects, makes serializing the containing object throw.
 * Payloads kept as byte arrays are carried through unchanged and not interpreted here.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using NoahDataObjects;

namespace NoahSystemCS_SharedLib
{
        [Serializable]
        public class Noah4PatientData
        {
                /// <summary>
                /// PatientID and DataType together identify which stored payload the Data bytes
                /// belong to.
                /// </summary>
                public int PatientID;
                public int DataType;
                public byte[] Data;
        }

        [Serializable]
        public class Noah4PatientActions
        {
                public int PatientID;
                public string DataTypes;
                public Noah4Action[] Actions;
        }

        [Serializable]
        public class Noah4ConfigurationData
        {
                public string Scope;
                public byte[] ScopeValues;
        }
	[Serializable]
	public class Noah4ConfigurationDataByPropertyValue
	{
		public string Scope;
		public string Property;
		public string Value;
	}

	[Serializable]
	public class Noah4Session
        {
                public int ID;
                public int PatientID;
                /// <summary>
                /// A DateTime left unset holds DateTime.MinValue rather than null, so readers
                /// cannot tell "not set" apart from that value.
                /// </summary>
                public DateTime CreateDate;
                /// <summary>
                /// The session's actions, when a reader hands them over with the session.
                /// </summary>
                public List<Noah4Action> noah4Actions;

                /// <summary>
                /// SessionID has no storage of its own and reads and writes ID, so setting either
                /// one changes both, and only ID appears in serialized form.
                /// </summary>
                public int SessionID { get { return ID; } set { ID = value; } }
        }

	[Serializable]
	public class Noah4WELVOLIAPatientActions
	{
		public int WELVOLIADbId;
		public Noah4Patient Noah4Patient;
		public Noah4Action[] Noah4Actions;
		public byte[] FullPatientImport;
	}

	[Serializable]
        public class Noah4Action
        {
                public int ID;
                public DateTime CreateDate;
		public int SessionID;
                public int UserID;
                public string UserInitials;
                public int ModuleID;
                public string Description;
                public short DeviceType;
                public short DataTypeCode;
                public short DataFmtStd;
                public short DataFmtExt;
                public DateTime LastModifiedDate;
                public byte[] PublicBlob;
                public byte[] PrivateBlob;
                public FastView FastView;
                public bool Removed;
                public bool Hidden;
                public DateTime ActionGroup;
                public bool IsArchived;
                public Guid ActionGUID;
                public Guid UserGUID;
                /// <summary>
                /// Unlike the other GUIDs, this one is nullable, so an action can be stored without
                /// a group identifier.
                /// </summary>
                public Guid? ActionGroupGUID;

                /// <summary>
                /// Other names for ID and LastModifiedDate.
                /// </summary>
                public int ActionID { get { return ID; } set { ID = value; } }
                public DateTime LastUpdate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
        }

        [Serializable]
        public class Noah4Module
        {
                public int ModuleId;
                public String Name;
                public String BuildNo;
                public String FileName;
        }

	[Serializable]
	public class Noah4ActionRefs
	{
		public int ActionID;
		public int[] ActionRefs;
		public bool DeleteExisting;
	}

	[Serializable]
	public class Noah4BundledActionRefs
	{
		/// <summary>
		/// Carrying several Noah4ActionRefs in one array lets reference updates for many actions
		/// travel in a single serialized object.
		/// </summary>
		public Noah4ActionRefs[] Refs;
	}

	[Serializable]
	public class Noah4ConfigData
	{
		public string DataType;
		public int Key1;
		public int Key2;
		public byte[] Data;
	}

	[Serializable]
	public class Noah4PatientModuleSetupData
	{
		public int PatientID;
		public int ModuleID;
		public byte[] SetupData;
	}

	[Serializable]
	public class Noah4PatientIdentification
	{
		public int PatientID;
		public int ManufactureID;
		public string IdentificationData;
	}

	[Serializable]
	public class PortalInfo
	{
		public string Name;
		public string Value;
	}

	[Serializable]
	public class Noah4Notification
	{
		public Noah4NotificationTypeEnum NotificationType;
		public int UserID;
		public int PatientID;
		public int SessionID;
		public int ActionID;
		public int MessageID;
		public string Command;
		public Noah4DBBackupNotificationType DbNotificationType;
	}

	[Serializable]
	public class Noah4DatabaseInfo
    {
		public string ServerInstanceName;
		public DatabaseType ServerType;
		public string ProductVersion;
		public string DBName;
		public int NoahDBVersion;
		/// <summary>
		/// Like the other DateTime fields, LastBackup defaults to DateTime.MinValue when no value
		/// has been assigned.
		/// </summary>
		public DateTime LastBackup;
		/// <summary>
		/// These sizes are unsigned, so they cannot carry a negative value, and subtracting a
		/// larger size from a smaller one would wrap around.
		/// </summary>
		public ulong DBSize;
        public ulong DBUnallocatedSize;
        public ulong DBMaxSize;
        public ulong DBMaxFreeSize;
        public ulong DiskSize;
        public ulong FreeDiskSize;
    }

	[Serializable]
	public class Noah4PatientGroup
	{
		/// <summary>
		/// Auto-properties are serialized through compiler-generated backing fields named after the
		/// properties, so renaming one changes the serialized form.
		/// </summary>
		public Guid ID { get; set; }
		public PatientGroupType Type { get; set; }
		public string Name { get; set; }
	}

	[Serializable]
	public class Noah4PatientPatientGroup
	{
		public Guid PatientGroupId { get; set; }
		public Guid PatientId { get; set; }
	}

	[Serializable]
	public class MergePatientsSearchData
	{
		/// <summary>
		/// The field has no initializer, so MatchId stays null until a caller assigns a list.
		/// </summary>
		public List<int> MatchId;
	}

}
