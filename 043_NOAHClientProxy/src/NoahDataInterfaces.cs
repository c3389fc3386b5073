/*
 * Declares the COM-visible contracts that native callers use to reach actions, clients, sessions,
 * products, modules, manufacturers, protocols and data types. No behaviour lives here; the
 * interfaces only fix the shapes that callers and implementers must agree on. Each Guid attribute
 * is the identity COM resolves, and the MarshalAs attributes fix how every array, enumerator and
 * object argument crosses the boundary. Read-only properties expose state, and paired Put or
 * Update methods change it. Many of those mutating methods take an opaque cookie as their first
 * argument, passed as a bare IUnknown pointer.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace NOAHClientProxy
{
	/// <summary>
	/// The Guid is the interface identifier that COM clients bind to. Changing it, or reordering or
	/// inserting members, breaks already-built callers, because COM reaches methods by their slot
	/// position.
	/// </summary>
	[ComVisible(true)]
	[Guid("3486632C-814B-4ada-BB59-C0A994F1906C")]
	public interface IActionEx
	{
		int ID { get; }

		DateTime CreateDate { get; }

		DateTime LastModifiedDate { get; }

		int SessionID { get; }

		string Description { get; }

		/// <summary>
		/// The cookie is marshaled as an IUnknown pointer. Nothing in the interface says what
		/// object is expected there, so callers must pass whatever the implementation accepts.
		/// </summary>
		void PutDescription([MarshalAs(UnmanagedType.IUnknown)] object cookie, string Description);

		short DeviceType { get; }

		void PutDeviceType([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort DeviceType);

		short DataFmtStd { get; }

		short DataFmtExt { get; }

		int UserID { get; }

		int moduleIDx { get; }

		short DataTypeCode { get; }

		/// <summary>
		/// Data comes back through an out parameter as a SAFEARRAY of VT_UI1 rather than as a
		/// return value, so native callers receive a byte SAFEARRAY.
		/// </summary>
		void PrivateData([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] privateDate);

		void PublicData([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] publicDate);

		void Restore([MarshalAs(UnmanagedType.IUnknown)] object cookie);

		void Purge([MarshalAs(UnmanagedType.IUnknown)] object cookie);

		void Remove([MarshalAs(UnmanagedType.IUnknown)] object cookie);

		/// <summary>
		/// In one call this takes the same fields that the separate Put methods set. The two ID
		/// lists go as VT_I4 SAFEARRAYs, and the DateTime marshals as an OLE Automation DATE.
		/// </summary>
		void Update([MarshalAs(UnmanagedType.IUnknown)] object cookie, string Description, ushort DeviceType, uint moduleID, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PublicData, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PrivateData, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] RefActionIDs, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] RefProductIDs, DateTime actionGroup);

		bool Removed { get; }

		string UserInitials { get; }

		void ReferencedActionIDs([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] out int[] actionIDs);

		void ReferencedProductIDs([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] out int[] productIDs);

		void PutPrivateData([MarshalAs(UnmanagedType.IUnknown)] object cookie, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PrivateData);

		void PutPublicData([MarshalAs(UnmanagedType.IUnknown)] object cookie, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PublicData);

		bool Hidden { get; }

		void PutHidden([MarshalAs(UnmanagedType.IUnknown)] object cookie, bool isHidden);

		void PutActionReferences([MarshalAs(UnmanagedType.IUnknown)] object cookie, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] actionIDs);

		/// <summary>
		/// Code and both formats travel together here, matching the DataTypeCode, DataFmtStd and
		/// DataFmtExt getters, which have no separate setters.
		/// </summary>
		void PutDataType([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort code, ushort formatStd, ushort formatExt);

		DateTime ActionGroup { get; }

		void PutActionGroup([MarshalAs(UnmanagedType.IUnknown)] object cookie, DateTime newVal);

		void PutProductReferences([MarshalAs(UnmanagedType.IUnknown)] object cookie, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] referenceIDs);

		void ValidateData();

		/// <summary>
		/// The converted result returns as a byte SAFEARRAY through the out parameter, and toFormat
		/// is the target format code.
		/// </summary>
		void ConvertData(short toFormat, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] convertedAction);
	}

	/// <summary>
	/// Unlike its neighbours, this interface has no ComVisible attribute, so its COM visibility
	/// follows the assembly-level default.
	/// </summary>
	[Guid("D40D6F43-9CDF-4ccd-A210-7E318887DC1D")]
	public interface IClientEx
	{
		string FirstName { get; }

		string MiddleName { get; }

		string LastName { get; }

		string ClientNo { get; }

		string CreatedBy { get; }

		int ID { get; }

		DateTime CreateDate { get; }

		short Gender { get; }

		DateTime BirthDate { get; }

		int SessionCount { get; }

		/// <summary>
		/// The custom marshaler wraps the managed IEnumerator in an IEnumVARIANT, so native callers
		/// walk sessions one VARIANT at a time.
		/// </summary>
		void EnumSessions([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out IEnumerator enumUnknown);

		/// <summary>
		/// Client setup is a byte blob keyed by moduleID, read here and written by SetClientSetup,
		/// with the same SAFEARRAY shape both ways.
		/// </summary>
		void GetClientSetup(uint moduleID, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] clientSetup);

		void SetClientSetup(uint moduleID, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] clientSetup);

		string Address1 { get; }

		string Address2 { get; }

		string City { get; }

		string Province { get; }

		string PostalCode { get; }

		string HomeTelephone { get; }

		string WorkTelephone { get; }

		string Physician { get; }

		string Referral { get; }

		string Insurance1 { get; }

		string Insurance2 { get; }

		/// <summary>
		/// The session is returned as a bare IUnknown, so the caller must query it for the
		/// interface it needs.
		/// </summary>
		void GetSession(uint sessionID, [MarshalAs(UnmanagedType.IUnknown)] out object sessionEx);

		void Refresh([MarshalAs(UnmanagedType.IUnknown)] object cookie);
	}

	/// <summary>
	/// A data type and the formats it comes in.
	/// </summary>
	[Guid("7A63F188-0EE0-4753-AA2F-5C080FBF124A")]
	[ComVisible(true)]
	public interface IDataTypeEx
	{
		short Code { get; }

		/// <summary>
		/// With no MarshalAs attribute, this array uses the default COM array marshaling and
		/// reaches native callers as a SAFEARRAY.
		/// </summary>
		short[] Formats { get; }
	}

	[Guid("4741455E-F450-424d-8F1C-DA0DAD7DFA6D")]
	[ComVisible(true)]
	public interface IManufacturerEx
	{
		short Code { get; }

		string Name { get; }
	}

	[Guid("13405D78-AB91-42e8-85A3-4D1486FB0DED")]
	[ComVisible(true)]
	public interface IModuleAliasEx
	{
		int moduleIDx { get; }

		int CanReplaceModuleID { get; }
	}

	[Guid("6486527E-ACEC-453d-BAB6-B87D529A9256")]
	[ComVisible(true)]
	public interface IModuleCategoryEx
	{
		string Name { get; }

		int ID { get; }

		int Cardinality { get; }
	}

	[Guid("855EB662-9D61-49a2-888A-00E72E768B83")]
	[ComVisible(true)]
	public interface IModuleEx
	{
		int ModuleCategory { get; }

		int moduleIDx { get; }

		string ModuleName { get; }

		string ButtonDLLPath { get; }

		/// <summary>
		/// Protocols come back as a SAFEARRAY of VARIANTs, surfaced as a plain Array, so each
		/// element arrives as an object the caller must cast.
		/// </summary>
		void GetProtocols([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] out Array protocols);

		bool Show { get; }

		short[] ActionMake { get; }

		short[] ActionShow { get; }

		int[] SubSelect { get; }

		string CLSID { get; }

		string Path { get; }

		string ProgID { get; }

		string HelpPath { get; }

		DateTime InstalledDate { get; }

		string IMCServer { get; }

		string UninstallCmd { get; }

		string PrintHandler { get; }

		string ManufacturerName { get; }

		short ManufacturerID { get; }
	}

	[Guid("63E00875-EC8D-4fd4-9E24-35F765D29C0C")]
	[ComVisible(true)]
	public interface IModuleInstallation
	{
		void uninstallModule([MarshalAs(UnmanagedType.IUnknown)] object eventsink, int wManufacturerID, int wLocalID);

		/// <summary>
		/// The va-prefixed parameters are plain object values and marshal as VARIANTs, so each can
		/// carry an array of any element type. dwCategory is a 64-bit unsigned value.
		/// </summary>
		void installModule([MarshalAs(UnmanagedType.IUnknown)] object eventSink, string bstrManufacturer, string bstrName, int wManufacturerID, int wLocalID, bool bShow, ulong dwCategory, string bstrButtonPath, object vaActionMake, object vaActionShow, object vaProtocol, object vaSubSelect, object vaCanReplaceModules, string bstrClassPath, string bstrHelpPath, string bstrIMCServer, string bstrUninstallCmd, string bstrPrintHandler);
	}

	[Guid("CFC84888-6C23-43ce-A4D8-94BE5BCC5B9A")]
	[ComVisible(true)]
	public interface INoahClient
	{
		/// <summary>
		/// The cookie comes back here as a uint, whereas other methods take a cookie as an IUnknown
		/// object. enableUserLimit is forced to the 4-byte Win32 BOOL rather than VARIANT_BOOL.
		/// </summary>
		void Initialize2([MarshalAs(UnmanagedType.IUnknown)] object eventSink, out uint cookie, [MarshalAs(UnmanagedType.Bool)] bool enableUserLimit);

		/// <summary>
		/// Two identifiers come back through out parameters. Hidden is passed as an int rather than
		/// a bool, and actionGroup marshals as a DATE.
		/// </summary>
		void AddAction([MarshalAs(UnmanagedType.IUnknown)] object cookie, string Description, ushort DeviceType, ushort DataFmtStd, ushort DataFmtExt, uint moduleID, ushort DataTypeCode, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PublicData, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] PrivateData, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] vaRefActionIDs, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] int[] vaRefProductIDs, out uint actionID, out uint sessionID, int Hidden, DateTime actionGroup);

		void ChangeLanguage([MarshalAs(UnmanagedType.IUnknown)] object cookie, int languageID);

		/// <summary>
		/// The module's actions arrive through the same IEnumVARIANT custom marshaler used by the
		/// other enumerating methods.
		/// </summary>
		void GetActionCollection(uint moduleID, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out IEnumerator enumUnknown);

		void GetCurrentClient([MarshalAs(UnmanagedType.IUnknown)] out object clientEx);

		void GetCurrentUser([MarshalAs(UnmanagedType.IUnknown)] out object userEx);

		void GetLanguage(out int primLanguageID);

		void GetLatestSession([MarshalAs(UnmanagedType.IUnknown)] out object sessionEx);

		/// <summary>
		/// The date range marshals as two DATE values. Both a found object as IUnknown and an int
		/// flag return through out parameters.
		/// </summary>
		void FindUnBoundAction([MarshalAs(UnmanagedType.IUnknown)] object cookie, DateTime startDate, DateTime endDate, uint actionID, [MarshalAs(UnmanagedType.IUnknown)] out object iunBoundActionEx, out int findLocal);

		void PutClient([MarshalAs(UnmanagedType.IUnknown)] object cookie, string ClientNo, string CreatedBy, string FirstName, string LastName, string MiddleName, string Address1, string Address2, string City, string Province, string PostalCode, string HomeTelephone, string WorkTelephone, string Physician, string Referral, string Insurance1, string Insurance2, short Gender, DateTime BirthDate);

		void QueryClient(object vaParams, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out IEnumerator enumUnknown);

		void PutClientIdentification(int ClientID, int manufactureID, string identification);

		/// <summary>
		/// The out int array has no MarshalAs attribute, so it relies on default array marshaling;
		/// several client IDs can match one identification.
		/// </summary>
		void GetClientFromIdentification(string identification, int manufactureID, out int[] clientIDs);

		void DeleteClientIdentification(int ClientID, int manufactureID, string identification);

		bool IsNoahAlive();

		void PutNewStorage([MarshalAs(UnmanagedType.IUnknown)] object cookie, string stgName);

		/// <summary>
		/// The object is passed by reference as a VARIANT, so the implementation may replace what
		/// the caller holds.
		/// </summary>
		void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper);

		/// <summary>
		/// A read-write property of type object, exposed to COM as a VARIANT that can hold any
		/// automation value.
		/// </summary>
		object NoahCallContext { get; set; }

		void HideNoah4Container();
	}

	[Guid("15993367-3DB3-410a-8A5C-6DC68037B7CB")]
	[ComVisible(true)]
	public interface INoahClientEx
	{
		void GetPreference(uint ID, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] preference);
	}

	[Guid("482621DC-6FD5-4abb-92B9-2D33CA7B9EAE")]
	[ComVisible(true)]
	public interface INoahClientProxy
	{
		/// <summary>
		/// The return is forced to a bare IUnknown instead of the default VARIANT for object
		/// returns; callers query it for the interface they need.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetClient();

		void InitializeAsOtherProxy();

		LaunchReturnCodes InitializeEx(int launchWithActionID, bool unBound, int moduleID, int containerPID);

		void Uninitialize(bool force);

		bool SafeToCloseContainerReq();

		void SetContainerSizeForCurrentUser(int x, int y, int height, int width, int moduleID);

		/// <summary>
		/// The window handle is a pointer-sized integer, so it fits both 32-bit and 64-bit
		/// processes.
		/// </summary>
		void SetContainerWindowsHandle(IntPtr hWnd);

		/// <summary>
		/// This conversion is a standalone call taking the data type plus source and target
		/// formats, unlike IActionEx.ConvertData, which works from an existing action.
		/// </summary>
		void ConvertDataDisconnected(short DataTypeCode, short fromFormat, short toFormat, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] origPublicData, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] cnvPublicData);

		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetModules();

		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetManufacturers();

		short GetLanguageID();

		string GetLanguageFilesDir();

		string GetPrinthandler(int moduleID);

		void LogDebug(string log);

		void LogError(string log);

		void LogInfo(string log);

		/// <summary>
		/// The bool result is returned while the four measurements come back through out
		/// parameters, so callers should check the result before trusting them.
		/// </summary>
		bool GetContainerSizeForCurrentUser(out int x, out int y, out int height, out int width, int moduleID);

		/// <summary>
		/// The result is explicitly a VARIANT_BOOL, which native callers see as -1 for true and 0
		/// for false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool IsDebugEnabled();

		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool IsInfoEnabled();

		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool IsNoah4Module(int moduleID);
	}

	[Guid("45261B21-52B3-4fca-A94D-F842E8A67CB3")]
	[ComVisible(true)]
	public interface IProductEx
	{
		uint ID { get; }

		DateTime CreateDate { get; }

		uint CategoryID { get; }

		string Description { get; }

		string Identifier { get; }

		DateTime LastModifiedDate { get; }

		ushort ManufacturerID { get; }

		/// <summary>
		/// Removed is an int rather than a bool, and Update takes the same int form for its removed
		/// argument.
		/// </summary>
		int Removed { get; }

		void Update([MarshalAs(UnmanagedType.IUnknown)] object cookie, string Description, int removed);

		void Purge([MarshalAs(UnmanagedType.IUnknown)] object cookie, int privateProduct);

		void Remove([MarshalAs(UnmanagedType.IUnknown)] object cookie);

		void Restore([MarshalAs(UnmanagedType.IUnknown)] object cookie);
	}

	[Guid("98DA06BC-35BC-4023-8EEE-1EA7C50A3DC5")]
	[ComVisible(true)]
	public interface IProductTransaction
	{
		/// <summary>
		/// Of the three batch methods, only EndBatch takes a cookie; BeginBatch and RollbackBatch
		/// take nothing.
		/// </summary>
		void BeginBatch();

		void EndBatch([MarshalAs(UnmanagedType.IUnknown)] object cookie);

		void RollbackBatch();

		/// <summary>
		/// Products are filtered by manufacturer and category and returned as an IEnumVARIANT
		/// through the custom marshaler.
		/// </summary>
		void enumProducts([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort ManufacturerID, uint productCategoryID, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out IEnumerator enumUnknown);

		void DeleteProducts([MarshalAs(UnmanagedType.IUnknown)] object cookie, ushort ManufacturerID);

		void AddProduct([MarshalAs(UnmanagedType.IUnknown)] object cookie, uint category, string Description, string identifier, ushort ManufacturerID, out uint ID);

		void GetProduct(ushort ManufacturerID, uint productCategoryID, uint productID, [MarshalAs(UnmanagedType.IUnknown)] out object productEx);
	}

	[Guid("A69779EA-E44E-42bc-94EF-A2B7C9E57F07")]
	[ComVisible(true)]
	public interface IProtocolEx
	{
		short[] DataTypes { get; }

		short Code { get; }
	}

	/// <summary>
	/// This interface is hidden from COM and serves managed callers only. Its GetClientIF returns
	/// Privevex.Noah.ClientIF.INoahClient, a different type from this namespace's INoahClient
	/// despite the shared short name.
	/// </summary>
	[ComVisible(false)]
	public interface IProxyInternal
	{
		int InstanceID { get; }

		Privevex.Noah.ClientIF.INoahClient GetClientIF();
	}

	[Guid("CED5B6A3-12E4-443c-8E0A-8C8B5B4F837A")]
	[ComVisible(true)]
	public interface ISessionEx
	{
		int ID { get; }

		DateTime CreateDate { get; }

		int ActionCount { get; }

		/// <summary>
		/// Actions are enumerated through the IEnumVARIANT custom marshaler, and single actions are
		/// fetched by ID via GetAction as a bare IUnknown.
		/// </summary>
		void enumActions([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out IEnumerator enumUnknown);

		void GetAction(uint actionID, [MarshalAs(UnmanagedType.IUnknown)] out object actionEx);
	}
}
