/*
 * Plain data holders for records being migrated between tables, one class per region, each
 * implementing the interface of matching name. They contain no logic. Every property reads and
 * writes its own private field with no checks, so callers fill an instance through the setters and
 * other code reads it back. The defaults are 0 for most ints, null for byte arrays, an empty
 * string for descriptions, Guid.Empty for GUIDs, and the local time of construction for dates.
 */
using System;

namespace NoahDatabaseCommon
{
	#region Action table
	/// <summary>
	/// Holds one action row. Nothing validates or links the values, so IDs, codes and dates are
	/// stored exactly as a caller assigns them.
	/// </summary>
	public class ActionMigrate : IActionMigrate
	{
		int id = 0;
		int sesID = 0;
		/// <summary>
		/// Each initializer calls DateTime.Now separately, in local time, so on a fresh instance
		/// CreateDate and LastModifiedDate can differ by a few ticks unless both are assigned.
		/// </summary>
		DateTime crDt = DateTime.Now, mdDt = DateTime.Now;
		int uID = 0;
		int modID = 0;
		int devType = 0;
		int dataType = 0;
		int dFCStd = 0;
		int dFCPriv = 0;
		string desc = "";
		/// <summary>
		/// Both data arrays stay null until set, so a reader must handle null as well as an empty
		/// array. The setters store the caller's array reference.
		/// </summary>
		byte[] pubData = null;
		byte[] privData = null;
		bool isRemoved = false;
		bool isHidden = false;
		/// <summary>
		/// ActionGroup also defaults to the construction time, from a separate DateTime.Now call,
		/// not to a shared group value.
		/// </summary>
		DateTime actionGroup = DateTime.Now;
		/// <summary>
		/// eTonaActionMigrate has no matching archived flag; this field exists only on this class.
		/// </summary>
		bool isArchived = false;
		public int ID { get { return id; } set { id = value; } }
		public int SessionID { get { return sesID; } set { sesID = value; } }
		public DateTime CreateDate { get { return crDt; } set { crDt = value; } }
		public DateTime LastModifiedDate { get { return mdDt; } set { mdDt = value; } }
		public int UserID { get { return uID; } set { uID = value; } }
		public int ModuleID { get { return modID; } set { modID = value; } }
		public int DevTypeCode { get { return devType; } set { devType = value; } }
		public int DataTypeCode { get { return dataType; } set { dataType = value; } }
		public int DataFmtCodeStd { get { return dFCStd; } set { dFCStd = value; } }
		public int DataFmtCodePriv {get {return dFCPriv;} set {dFCPriv = value;}}
		public string Description {get {return desc;} set {desc = value;}}
		public byte[] PublicData { get { return pubData; } set { pubData = value; } }
		public byte[] PrivateData {get {return privData;} set {privData = value;}}
		public bool Removed {get {return isRemoved;} set {isRemoved = value;}}
		public bool Hidden { get { return isHidden; } set { isHidden = value; } }
		public DateTime ActionGroup {get {return actionGroup;} set {actionGroup = value;} }
		public bool IsArchived { get { return isArchived; } set { isArchived = value; } }
	}

	/// <summary>
	/// Specialized expression of actions that are references to other actions.
	/// Only applies to cross reference and omega functions.
	/// </summary>
	public class ActionReferenceMigrate : IActionReferenceMigrate
	{
		int actionID = 0;		//Action contains only the reference!
		int reference = 0;		//Points to this tblAction PK (i.e. actionid)

		/// <summary>
		/// Both values default to 0, so an instance that was never assigned reads as a reference
		/// from action 0 to action 0.
		/// </summary>
		public int ActionID { get { return actionID; } set { actionID = value; } }
		public int Reference { get { return reference; } set { reference = value; } }
	}
	#endregion

	#region UseRComments Expression
	/// <summary>
	/// Note that on uploads, clientID does not need to be unique, the DB will ignore clientID and uses its own actionID
	/// So, uniqueness is IMPORTANT in migration only because this is used as the lookup value
	/// </summary>
	public class ClientCommentsMigrate : IClientCommentsMigrate
	{
		/// <summary>
		/// Every new instance starts with ClientID 0. If several are left unset they share the same
		/// lookup value, which breaks the uniqueness that migration relies on.
		/// </summary>
		int clientID = 0;
		int format = 0;
		byte[] comments = null;

		public int ClientID {get{return clientID;} set{clientID = value;}}
		public int Format { get { return format; } set { format = value; } }
		public byte[] Comments { get { return comments; } set { comments = value; } }
	}
	#endregion

	#region eTonaPrefs
	/// <summary>
	/// Pairs an ID with an opaque preference blob that stays null until assigned. The blob is never
	/// parsed here.
	/// </summary>
	public class eTonaPreferencesMigrate : IeTonaPreferencesMigrate
	{
		int id = 0;
		byte[] etPref = null;
		public int ID { get { return id; } set { id = value; } }
		public byte[] Preference { get { return etPref; } set { etPref = value; } }
	}
	#endregion

	#region eTonaAccount Table
	public class eTonaAccountMigrate : IeTonaAccountMigrate
	{
		int id = 0;
		/// <summary>
		/// Guid.Empty marks a web ID that has not been assigned.
		/// </summary>
		Guid webID = Guid.Empty;
		/// <summary>
		/// Unlike the other int fields, the manufacturer ID defaults to -1, so an unset value can
		/// be told apart from a real 0.
		/// </summary>
		int mfgID = -1;
		byte[] data = null;
		public int ID {get{return id;} set{id = value;}}
		public Guid WEBID { get { return webID; } set { webID = value; } }
		public int ManufacturerID { get { return mfgID; } set { mfgID = value; } }
		public byte[] Data { get { return data; } set { data = value; } }
	}
	#endregion

	#region eTona Action table
	/// <summary>
	/// Repeats the ActionMigrate fields but keeps its own ID separate from ActionID. It adds a
	/// database GUID, a client ID and two status flags.
	/// </summary>
	public class eTonaActionMigrate : IeTonaActionMigrate
	{
		int id = 0;
		Guid guid = Guid.Empty;
		int clientID = 0;
		/// <summary>
		/// Orphan and Updated start false. Nothing in this class changes them, so any meaning they
		/// carry comes from the code that sets them.
		/// </summary>
		bool orphan = false;
		bool updated = false;
		int actionID = 0;
		int sesID = 0;
		/// <summary>
		/// As in ActionMigrate, each date is taken from its own DateTime.Now call when the instance
		/// is built.
		/// </summary>
		DateTime crDt = DateTime.Now, mdDt = DateTime.Now;
		int uID = 0;
		int modID = 0;
		int devType = 0;
		int dataType = 0;
		int dFCStd = 0;
		int dFCPriv = 0;
		string desc = "";
		byte[] pubData = null;
		byte[] privData = null;
		bool isRemoved = false;
		bool isHidden = false;
		DateTime actionGroup = DateTime.Now;

		public int ID { get { return id; } set { id = value; } }
		public Guid DBGuid {get {return guid;} set {guid = value;}}
		public int ClientID { get { return clientID; } set { clientID = value; } }
		public bool Orphan { get { return orphan; } set { orphan = value; } }
		public bool Updated { get { return updated; } set { updated = value; } }
		public int ActionID { get { return actionID; } set { actionID = value; } }
		public int SessionID { get { return sesID; } set { sesID = value; } }
		public DateTime CreateDate { get { return crDt; } set { crDt = value; } }
		public DateTime LastModifiedDate { get { return mdDt; } set { mdDt = value; } }
		public int UserID { get { return uID; } set { uID = value; } }
		public int ModuleID { get { return modID; } set { modID = value; } }
		public int DevTypeCode { get { return devType; } set { devType = value; } }
		public int DataTypeCode { get { return dataType; } set { dataType = value; } }
		public int DataFmtCodeStd { get { return dFCStd; } set { dFCStd = value; } }
		public int DataFmtCodePriv { get { return dFCPriv; } set { dFCPriv = value; } }
		public string Description { get { return desc; } set { desc = value; } }
		public byte[] PublicData { get { return pubData; } set { pubData = value; } }
		public byte[] PrivateData { get { return privData; } set { privData = value; } }
		public bool Removed { get { return isRemoved; } set { isRemoved = value; } }
		public bool Hidden { get { return isHidden; } set { isHidden = value; } }
		public DateTime ActionGroup { get { return actionGroup; } set { actionGroup = value; } }
	}

	/// <summary>
	/// Specialized expression of eTona actions that are references to other actions.
	/// Only applies to cross reference and omega functions.
	/// </summary>
	public class eTonaActionReferenceMigrate : IeTonaActionReferenceMigrate
	{
		int actionID = 0;		//Action contains only the reference!
		int reference = 0;		//Points to this eTona Action PK (i.e. etactionid)

		/// <summary>
		/// Reference holds the eTona action key, not a key from the plain action table, so it
		/// should not be mixed with ActionReferenceMigrate values.
		/// </summary>
		public int ActionID { get { return actionID; } set { actionID = value; } }
		public int Reference { get { return reference; } set { reference = value; } }
	}
	#endregion
}
