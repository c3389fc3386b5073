using System;
using System.Runtime.InteropServices;
using System.Collections;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Stds;
using Privevex.Noah.DataIF;
using Privevex.Noah.Util;

namespace NOAHClientProxy
{
	#region UnBoundActionProxy
	/// <summary>
	/// With ClassInterfaceType.None, COM callers reach this object only through IUnBoundActionEx,
	/// so members not declared on that interface are invisible to them. The Guid is the CLSID that
	/// registered callers look up, and changing it breaks existing registrations.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("F8AC917E-7CD9-4c83-8D56-2398EE921437")]
    [ComVisible(true)]
    public class UnBoundActionProxy : IUnBoundActionEx
	{
        private IUnBoundAction m_Action;
        private IProxyInternal m_MainProxy;

        /// <summary>
        /// COM activation needs a public parameterless constructor. Removing this one stops COM
        /// callers from creating the class directly.
        /// </summary>
        public UnBoundActionProxy()
        {
        }

        public UnBoundActionProxy(IUnBoundAction action, IProxyInternal mainProxy)
        {
        }

        public DateTime CreateDate
        {
            get { return default(DateTime); }
        }

        public ushort DataFmtExt
        {
            get { return 0; }
        }

        public ushort DataFmtStd
        {
            get { return 0; }
        }

        public ushort DataTypeCode
        {
            get { return 0; }
        }

        public string Description
        {
            get { return null; }
        }

        public ushort DeviceType
        {
            get { return 0; }
        }

        public int Hidden
        {
            get { return 0; }
        }

        public void PutHidden(object cookie, ushort newVal)
        {
        }

        public uint ID
        {
            get { return 0u; }
        }

        public DateTime LastModifiedDate
        {
            get { return default(DateTime); }
        }

        public int moduleIDx
        {
            get { return 0; }
        }

        public void PutActionReferences(object cookie, int[] actionReferenceIDs)
        {
        }

        public void PutDataType(object cookie, ushort Code, ushort FormatStd, ushort FormatExt)
        {
        }

        public void PutProductReferences(object cookie, int[] productReferenceIDs)
        {
        }

        public int Removed
        {
            get { return 0; }
        }

        public uint UserID
        {
            get { return 0u; }
        }

        public string UserInitials
        {
            get { return null; }
        }

        public DateTime actionGroup
        {
            get { return default(DateTime); }
        }

        public void GetPrivateData(out byte[] privateData)
        {
            privateData = null;
        }

        public void GetPublicData(out byte[] publicData)
        {
            publicData = null;
        }

        public void GetReferencedActionIDs(out int[] actionArray)
        {
            actionArray = null;
        }

        public void GetReferencedProductIDs(out int[] referencedProductIDs)
        {
            referencedProductIDs = null;
        }

        public void Purge(object cookie)
        {
        }

        public void PutActionGroup(object cookie, DateTime vaDate)
        {
        }

        public void PutDescription(object cookie, string Val)
        {
        }

        public void PutDeviceType(object cookie, ushort Val)
        {
        }

        public void PutHidden(object cookie, int Val)
        {
        }

        public void PutPrivateData(object cookie, byte[] vaPrivateData)
        {
        }

        public void PutPublicData(object cookie, byte[] vaPublicData)
        {
        }

        public void Remove(object cookie)
        {
        }

        public void Restore(object cookie)
        {
        }

        public void Update(object cookie, string description, ushort deviceType, uint moduleID, byte[] publicData, byte[] privateData, int[] actionIDs, int[] productIDs, DateTime actionGroup)
        {
        }
    }
	#endregion	
	#region SessionProxy
	/// <summary>
	/// COM callers see only ISessionEx because no class interface is generated. Keep the Guid fixed
	/// so registered clients still resolve this CLSID.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8959D916-57F5-4ba0-9A49-D996DE6BD329")]
    [ComVisible(true)]
    public class SessionProxy : ISessionEx
	{
        private ISession m_Session;
        private ArrayList m_ActionProxies;
        private IProxyInternal m_MainProxy;

        /// <summary>
        /// This public parameterless constructor is required for COM creation, alongside the
        /// wrapping constructor that .NET code uses.
        /// </summary>
        public SessionProxy()
        {
        }

        public SessionProxy(ISession session, IProxyInternal mainProxy)
        {
        }

        public int ID
        {
            get { return 0; }
        }

        public DateTime CreateDate
        {
            get { return default(DateTime); }
        }

        public int ActionCount
        {
            get { return 0; }
        }

        /// <summary>
        /// The out parameter is marshalled to COM as an output argument, so callers receive
        /// whatever is assigned here, including null.
        /// </summary>
        public void enumActions(out IEnumerator enumUnknown)
        {
            enumUnknown = null;
        }

        public void GetAction(uint actionID, out object actionEx)
        {
            actionEx = null;
        }

        private void AttachNoahClientSession(ISession session)
        {
        }

        public ActionProxy FindAction(uint actionID)
        {
            return null;
        }

        private void LoadInternalActionProxies()
        {
        }

        public void HandleActionAdded(uint actionID)
        {
        }
	}
	#endregion	
	#region UserProxy
	/// <summary>
	/// As with the other proxies, only IUserEx is exposed to COM. The Guid must stay stable for
	/// registered callers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
    [Guid("F67BE697-DDCE-4dcc-B092-CB85B5CACC53")]
    [ComVisible(true)]
    public class UserProxy : IUserEx
	{
        private IUser m_User;
        private IProxyInternal m_MainProxy;

        /// <summary>
        /// COM instantiates the class through this constructor, so it must remain public and take
        /// no arguments.
        /// </summary>
        public UserProxy()
        {
        }

        public UserProxy(IUser user, IProxyInternal mainProxy)
        {
        }

        public string UserInitials
        {
            get { return null; }
        }

        public string UserName
        {
            get { return null; }
        }

        public int ID
        {
            get { return 0; }
        }

        /// <summary>
        /// Setup data is kept per ModuleID. The byte array crosses COM as an output array, and a
        /// null value reaches the caller unchanged.
        /// </summary>
        public void GetUserSetup(int ModuleID, out byte[] userSetup)
        {
            userSetup = null;
        }

        public void PutUserSetup(int ModuleID, byte[] newUserSetupVal)
        {
        }

        public void Refresh(object cookie)
        {
        }
    }
	#endregion
}
