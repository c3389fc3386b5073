/*
 * Presents NOAH client objects to COM callers: each proxy wraps one client object (an unbound
 * action, session, user, action or patient) and exposes it through the matching older "Ex"
 * interface. Every proxy also holds an IProxyInternal that supplies the client interface
 * (GetClientIF) and the InstanceID passed on each call to it. UnBoundActionProxy writes each
 * supported change straight through with Write. ActionProxy passes every change to
 * NoahClientProxy.NotSupported and can only be deleted. ClientProxy builds fresh SessionProxy
 * objects on each call, and each of those loads its ActionProxy list when it is constructed. The
 * parameterless constructors set no fields, so only instances built with the two-argument
 * constructors have anything to forward to.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;

namespace NOAHClientProxy
{
	#region UnBoundActionProxy
	/// <summary>
	/// COM sees this class only through IUnBoundActionEx, because ClassInterfaceType.None
	/// suppresses the class interface, and the Guid fixes its CLSID. It turns the interface's
	/// ushort/int/uint values into the client's short/bool/int values and back.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("F8AC917E-7CD9-4c83-8D56-2398EE921437")]
    [ComVisible(true)]
    public class UnBoundActionProxy : IUnBoundActionEx
	{
        /// <summary>
        /// The wrapped unbound action. Every getter reads from it, and every supported setter
        /// assigns to it and then calls Write.
        /// </summary>
        private IUnBoundAction m_Action;
        /// <summary>
        /// Used only by Remove, which deletes through the client interface instead of through
        /// m_Action.
        /// </summary>
        private IProxyInternal m_MainProxy;

        /// <summary>
        /// Leaves m_Action and m_MainProxy null.
        /// </summary>
        public UnBoundActionProxy()
        {
        }

        /// <summary>
        /// The client's unbound action, as the server keeps it; its products are not held.
        /// </summary>
        public UnBoundActionProxy(IUnBoundAction action, IProxyInternal mainProxy)
        {
            m_Action = action;
            m_MainProxy = mainProxy;
        }

        public DateTime CreateDate
        {
            get { return m_Action.CreateDate; }
        }

        public ushort DataFmtExt
        {
            // The client keeps the value as a short, and this cast reinterprets its bits. For
            // example, PutDataType stores FormatExt 65535 as short -1, and this getter turns -1
            // back into 65535.
            get { return (ushort)m_Action.DataFmtExt; }
        }

        public ushort DataFmtStd
        {
            get { return (ushort)m_Action.DataFmtStd; }
        }

        public ushort DataTypeCode
        {
            get { return (ushort)m_Action.DataTypeCode; }
        }

        public string Description
        {
            get { return m_Action.Description; }
        }

        public ushort DeviceType
        {
            get { return (ushort)m_Action.DeviceType; }
        }

        public int Hidden
        {
            // The client's bool is exposed as 1 or 0.
            get { return m_Action.Hidden ? 1 : 0; }
        }

        public void PutHidden(object cookie, ushort newVal)
        {
            // Widens the value and defers to the int overload, so any nonzero value, such as 2,
            // sets Hidden to true.
            PutHidden(cookie, (int)newVal);
        }

        public uint ID
        {
            get { return (uint)m_Action.Number; }
        }

        public DateTime LastModifiedDate
        {
            get { return m_Action.LastModifiedDate; }
        }

        public int moduleIDx
        {
            get { return m_Action.ModuleID; }
        }

        public void PutActionReferences(object cookie, int[] actionReferenceIDs)
        {
            // Like every Put method here, this sets one value and then calls Write, so each call
            // is persisted on its own.
            m_Action.SetReferencedActions(actionReferenceIDs);
            m_Action.Write();
        }

        public void PutDataType(object cookie, ushort Code, ushort FormatStd, ushort FormatExt)
        {
            // The unchecked ushort-to-short casts keep the bit pattern, so all 16 bits survive the
            // round trip through the getters.
            m_Action.DataTypeCode = (short)Code;
            m_Action.DataFmtStd = (short)FormatStd;
            m_Action.DataFmtExt = (short)FormatExt;
            m_Action.Write();
        }

        public void PutProductReferences(object cookie, int[] productReferenceIDs)
        {
            // Reported as unsupported because the client's unbound action has no product list (see
            // GetReferencedProductIDs).
            NoahClientProxy.NotSupported("IUnBoundActionEx.PutProductReferences");
        }

        public int Removed
        {
            // Exposes the client's archived flag as 1 or 0.
            get { return m_Action.IsArchived ? 1 : 0; }
        }

        public uint UserID
        {
            get { return (uint)m_Action.UserID; }
        }

        public string UserInitials
        {
            get { return m_Action.UserInitials; }
        }

        public DateTime actionGroup
        {
            get { return m_Action.ActionGroup; }
        }

        public void GetPrivateData(out byte[] privateData)
        {
            privateData = m_Action.PrivateData;
        }

        public void GetPublicData(out byte[] publicData)
        {
            publicData = m_Action.PublicData;
        }

        public void GetReferencedActionIDs(out int[] actionArray)
        {
            actionArray = m_Action.ReferencedActions;
        }

        public void GetReferencedProductIDs(out int[] referencedProductIDs)
        {
            // Always null, matching the rejection in PutProductReferences.
            referencedProductIDs = null;
        }

        public void Purge(object cookie)
        {
            // Same as Remove; there is no separate permanent delete.
            Remove(cookie);
        }

        public void PutActionGroup(object cookie, DateTime vaDate)
        {
            m_Action.ActionGroup = vaDate;
            m_Action.Write();
        }

        public void PutDescription(object cookie, string Val)
        {
            m_Action.Description = Val;
            m_Action.Write();
        }

        public void PutDeviceType(object cookie, ushort Val)
        {
            m_Action.DeviceType = (short)Val;
            m_Action.Write();
        }

        public void PutHidden(object cookie, int Val)
        {
            m_Action.Hidden = Val != 0;
            m_Action.Write();
        }

        public void PutPrivateData(object cookie, byte[] vaPrivateData)
        {
            m_Action.SetPrivateData(vaPrivateData);
            m_Action.Write();
        }

        public void PutPublicData(object cookie, byte[] vaPublicData)
        {
            m_Action.SetPublicData(vaPublicData);
            m_Action.Write();
        }

        public void Remove(object cookie)
        {
            // Deletes by the action's Number through the client interface. m_Action is still held
            // afterwards, and its getters keep returning the values it had.
            m_MainProxy.GetClientIF().DeleteUnBoundAction(m_MainProxy.InstanceID, m_Action.Number);
        }

        public void Restore(object cookie)
        {
            NoahClientProxy.NotSupported("IUnBoundActionEx.Restore");
        }

        /// <summary>
        /// Stores description, device type, data, action references and action group; the module
        /// stays the one that wrote it, and products are not held by the client's unbound action.
        /// </summary>
        public void Update(object cookie, string description, ushort deviceType, uint moduleID, byte[] publicData, byte[] privateData, int[] actionIDs, int[] productIDs, DateTime actionGroup)
        {
            // All fields are assigned first, and then a single Write stores them together. The
            // individual Put methods instead write once per call.
            m_Action.Description = description;
            m_Action.ActionGroup = actionGroup;
            m_Action.DeviceType = (short)deviceType;
            m_Action.SetPublicData(publicData);
            m_Action.SetPrivateData(privateData);
            m_Action.SetReferencedActions(actionIDs);
            m_Action.Write();
        }
    }
	#endregion	
	#region SessionProxy
	/// <summary>
	/// COM-visible wrapper for a client session. It owns the list of ActionProxy objects that
	/// SessionProxy.ID, ActionCount, enumActions and GetAction all read from.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8959D916-57F5-4ba0-9A49-D996DE6BD329")]
    [ComVisible(true)]
    public class SessionProxy : ISessionEx
	{
        private ISession m_Session;
        /// <summary>
        /// ActionProxy objects built from the session when the proxy is constructed. Only
        /// HandleActionAdded adds to the list, and nothing in this class removes entries.
        /// </summary>
        private ArrayList m_ActionProxies;
        private IProxyInternal m_MainProxy;

        public SessionProxy()
        {
        }

        /// <summary>
        /// Sets m_MainProxy before AttachNoahClientSession, because loading the actions needs its
        /// InstanceID.
        /// </summary>
        public SessionProxy(ISession session, IProxyInternal mainProxy)
        {
            m_MainProxy = mainProxy;
            AttachNoahClientSession(session);
        }

        /// <summary>
        /// The client names a session through its actions: the ID they carry, 0 while it has none.
        /// </summary>
        public int ID
        {
            // Only the first action is consulted. For example, if that action carries SessionID
            // 42, the session reports 42.
            get { return m_ActionProxies.Count == 0 ? 0 : ((ActionProxy)m_ActionProxies[0]).SessionID; }
        }

        public DateTime CreateDate
        {
            // Asks the session again on every read, passing the proxy's InstanceID.
            get { return m_Session.CreateDate(m_MainProxy.InstanceID); }
        }

        public int ActionCount
        {
            get { return m_ActionProxies.Count; }
        }

        public void enumActions(out IEnumerator enumUnknown)
        {
            // Enumerates the live ArrayList. An ArrayList enumerator throws
            // InvalidOperationException if HandleActionAdded adds to the list while the
            // enumeration is still in use.
            enumUnknown = m_ActionProxies.GetEnumerator();
        }

        public void GetAction(uint actionID, out object actionEx)
        {
            // Gives null when no action has that ID.
            actionEx = FindAction(actionID);
        }

        private void AttachNoahClientSession(ISession session)
        {
            // Must be set before LoadInternalActionProxies, which reads m_Session.
            m_Session = session;
            LoadInternalActionProxies();
        }

        public ActionProxy FindAction(uint actionID)
        {
            // This is a linear search. The int ID and the uint argument are both promoted to long
            // for the comparison, so a negative action ID never matches.
            foreach (ActionProxy action in m_ActionProxies)
                if (action.ID == actionID)
                    return action;
            return null;
        }

        private void LoadInternalActionProxies()
        {
            // Replaces the whole list, discarding any proxies added earlier.
            m_ActionProxies = new ArrayList();
            // A null result from ActionsIF is treated as an empty session.
            foreach (IAction action in m_Session.ActionsIF(m_MainProxy.InstanceID) ?? new List<IAction>())
                m_ActionProxies.Add(new ActionProxy(action, m_MainProxy));
        }

        /// <summary>
        /// Takes an action added to this session into the session's list.
        /// </summary>
        public void HandleActionAdded(uint actionID)
        {
            // Skipping known IDs keeps at most one proxy per action ID, even when the same
            // notification arrives twice.
            if (FindAction(actionID) != null)
                return;
            IAction action = m_Session.GetAction(m_MainProxy.InstanceID, (int)actionID);
            // An action that the session cannot return is silently not added.
            if (action != null)
                m_ActionProxies.Add(new ActionProxy(action, m_MainProxy));
        }
	}
	#endregion	
	#region UserProxy
	/// <summary>
	/// COM-visible wrapper for the current user. It passes the initials, name, ID and setup data
	/// straight to the wrapped IUser.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
    [Guid("F67BE697-DDCE-4dcc-B092-CB85B5CACC53")]
    [ComVisible(true)]
    public class UserProxy : IUserEx
	{
        /// <summary>
        /// Replaced by Refresh when the client returns a newer user object.
        /// </summary>
        private IUser m_User;
        private IProxyInternal m_MainProxy;

        public UserProxy()
        {
        }

        public UserProxy(IUser user, IProxyInternal mainProxy)
        {
            m_User = user;
            m_MainProxy = mainProxy;
        }

        public string UserInitials
        {
            get { return m_User.Initials; }
        }

        public string UserName
        {
            get { return m_User.Name; }
        }

        public int ID
        {
            get { return m_User.UserID; }
        }

        /// <summary>
        /// Setup data is kept per module: the client's user object holds the setup of the module
        /// connected through this proxy. The byte array crosses COM as an output array, and a
        /// null value reaches the caller unchanged.
        /// </summary>
        public void GetUserSetup(int ModuleID, out byte[] userSetup)
        {
            userSetup = m_User.GetSetupData();
        }

        /// <summary>
        /// The NOAH 4 client stores the setup at once.
        /// </summary>
        public void PutUserSetup(int ModuleID, byte[] newUserSetupVal)
        {
            m_User.SetSetupData(newUserSetupVal);
        }

        public void Refresh(object cookie)
        {
            // When the client returns null, the existing user object is kept instead of being
            // cleared.
            m_User = m_MainProxy.GetClientIF().GetCurrentUser(m_MainProxy.InstanceID) ?? m_User;
        }
    }
	#endregion
	#region ActionProxy
	/// <summary>
	/// An action of a session as COM callers see it (IActionEx). A NOAH 4 action is stored once
	/// and not changed after; it can only be deleted, so the Put and Update calls are not supported.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("9CD5024D-11BD-4A18-9411-790AAC7B4F6E")]
    [ComVisible(true)]
    public class ActionProxy : IActionEx
	{
        /// <summary>
        /// The wrapped action. It is only ever read; changes are rejected, and Remove goes through
        /// the client interface.
        /// </summary>
        private IAction m_Action;
        /// <summary>
        /// Supplies the client interface and InstanceID used by Remove.
        /// </summary>
        private IProxyInternal m_MainProxy;

        public ActionProxy()
        {
        }

        public ActionProxy(IAction action, IProxyInternal mainProxy)
        {
            m_Action = action;
            m_MainProxy = mainProxy;
        }

        public int ID
        {
            get { return m_Action.ActionID; }
        }

        public DateTime CreateDate
        {
            get { return m_Action.CreateDate; }
        }

        public DateTime LastModifiedDate
        {
            // Returns the creation date, since an action is never changed after it is stored.
            get { return m_Action.CreateDate; }
        }

        public int SessionID
        {
            get { return m_Action.SessionID; }
        }

        public string Description
        {
            get { return m_Action.Description; }
        }

        public void PutDescription(object cookie, string Description)
        {
            NoahClientProxy.NotSupported("IActionEx.PutDescription");
        }

        public short DeviceType
        {
            // Fixed at 0; DataFmtExt below is fixed at 0 as well.
            get { return 0; }
        }

        public void PutDeviceType(object cookie, ushort DeviceType)
        {
            NoahClientProxy.NotSupported("IActionEx.PutDeviceType");
        }

        public short DataFmtStd
        {
            get { return m_Action.DataFmtStd; }
        }

        public short DataFmtExt
        {
            get { return 0; }
        }

        public int UserID
        {
            get { return m_Action.UserID; }
        }

        public int moduleIDx
        {
            get { return m_Action.ModuleID; }
        }

        public short DataTypeCode
        {
            get { return m_Action.DataTypeCode; }
        }

        public void PrivateData(out byte[] privateDate)
        {
            // Hands out the array the action returns, through the out parameter.
            privateDate = m_Action.PrivateData;
        }

        public void PublicData(out byte[] publicDate)
        {
            publicDate = m_Action.PublicData;
        }

        public void Restore(object cookie)
        {
            NoahClientProxy.NotSupported("IActionEx.Restore");
        }

        public void Purge(object cookie)
        {
            // Same as Remove; there is no separate permanent delete.
            Remove(cookie);
        }

        public void Remove(object cookie)
        {
            // Deletion needs both the session ID and the action ID of the wrapped action.
            m_MainProxy.GetClientIF().DeleteAction(m_MainProxy.InstanceID, m_Action.SessionID, m_Action.ActionID);
        }

        public void Update(object cookie, string Description, ushort DeviceType, uint moduleID, byte[] PublicData, byte[] PrivateData, int[] RefActionIDs, int[] RefProductIDs, DateTime actionGroup)
        {
            NoahClientProxy.NotSupported("IActionEx.Update");
        }

        public bool Removed
        {
            // Always false, and UserInitials below is always null.
            get { return false; }
        }

        public string UserInitials
        {
            get { return null; }
        }

        public void ReferencedActionIDs(out int[] actionIDs)
        {
            actionIDs = m_Action.ReferencedActions;
        }

        public void ReferencedProductIDs(out int[] productIDs)
        {
            // Always null, because no product references are exposed.
            productIDs = null;
        }

        public void PutPrivateData(object cookie, byte[] PrivateData)
        {
            NoahClientProxy.NotSupported("IActionEx.PutPrivateData");
        }

        public void PutPublicData(object cookie, byte[] PublicData)
        {
            NoahClientProxy.NotSupported("IActionEx.PutPublicData");
        }

        public bool Hidden
        {
            get { return m_Action.Hidden; }
        }

        public void PutHidden(object cookie, bool isHidden)
        {
            NoahClientProxy.NotSupported("IActionEx.PutHidden");
        }

        public void PutActionReferences(object cookie, int[] actionIDs)
        {
            NoahClientProxy.NotSupported("IActionEx.PutActionReferences");
        }

        public void PutDataType(object cookie, ushort code, ushort formatStd, ushort formatExt)
        {
            NoahClientProxy.NotSupported("IActionEx.PutDataType");
        }

        /// <summary>
        /// The client dates an action when it stores it.
        /// </summary>
        public DateTime ActionGroup
        {
            get { return m_Action.CreateDate; }
        }

        public void PutActionGroup(object cookie, DateTime newVal)
        {
            NoahClientProxy.NotSupported("IActionEx.PutActionGroup");
        }

        public void PutProductReferences(object cookie, int[] referenceIDs)
        {
            NoahClientProxy.NotSupported("IActionEx.PutProductReferences");
        }

        public void ValidateData()
        {
            NoahClientProxy.NotSupported("IActionEx.ValidateData");
        }

        public void ConvertData(short toFormat, out byte[] convertedAction)
        {
            NoahClientProxy.NotSupported("IActionEx.ConvertData");
            // An out parameter must be assigned on every path that returns, so this runs whenever
            // NotSupported returns normally.
            convertedAction = null;
        }
	}
	#endregion
	#region ClientProxy
	/// <summary>
	/// The current patient (a NOAH 3 "client") as COM callers see it. Number, names and sessions come
	/// from the client's patient; the other demographic data from the patient record the NOAH
	/// server sends for GetPatient, read once (Refresh reads it again).
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("C3FA13F8-EC64-45F9-A8E7-B4280E925908")]
    [ComVisible(true)]
    public class ClientProxy : IClientEx
	{
        /// <summary>
        /// Supplies the number, names and sessions.
        /// </summary>
        private IPatient m_Patient;
        /// <summary>
        /// Caches the patient record from the server. It stays null until the Details getter first
        /// runs and is cleared again by Refresh.
        /// </summary>
        private Noah4Patient m_Details;
        private IProxyInternal m_MainProxy;

        public ClientProxy()
        {
        }

        public ClientProxy(IPatient patient, IProxyInternal mainProxy)
        {
            m_Patient = patient;
            m_MainProxy = mainProxy;
        }

        private Noah4Patient Details
        {
            get
            {
                // The server is asked at most once per Refresh cycle. Every Details-based getter
                // after the first read uses the cached record.
                if (m_Details == null)
                {
                    object data = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = m_Patient.PatientID };
                    // The command travels by reference, so the answer can replace the object that
                    // was sent.
                    m_MainProxy.GetClientIF().HandleNoahDataWrapper(m_MainProxy.InstanceID, ref data);
                    Noah4SystemCommand answer = data as Noah4SystemCommand;
                    // There are three outcomes. If the reply is a Noah4SystemCommand, its Data is
                    // used. If the reply is already a Noah4Patient, it is used directly. Anything
                    // else, including a null, yields an empty Noah4Patient that carries only the
                    // ID, so the getters see null or default values instead of failing.
                    m_Details = (answer != null ? answer.Data : data) as Noah4Patient ?? new Noah4Patient { ID = m_Patient.PatientID };
                }
                return m_Details;
            }
        }

        private List<SessionProxy> Sessions()
        {
            // Builds new SessionProxy objects on every call, and each one loads its own actions.
            // Two calls therefore never return the same proxy instances.
            return (m_Patient.Sessions(m_MainProxy.InstanceID) ?? new List<ISession>()).Select(s => new SessionProxy(s, m_MainProxy)).ToList();
        }

        public string FirstName
        {
            get { return m_Patient.FirstName; }
        }

        public string MiddleName
        {
            get { return Details.MiddleName; }
        }

        public string LastName
        {
            get { return m_Patient.LastName; }
        }

        public string ClientNo
        {
            get { return Details.PatientNo; }
        }

        public string CreatedBy
        {
            get { return Details.CreatedBy; }
        }

        public int ID
        {
            get { return m_Patient.PatientID; }
        }

        public DateTime CreateDate
        {
            get { return Details.CreateDate; }
        }

        public short Gender
        {
            get { return Details.Gender; }
        }

        public DateTime BirthDate
        {
            get { return Details.BirthDate; }
        }

        public int SessionCount
        {
            // Counting builds the full session list, including every session's action proxies.
            get { return Sessions().Count; }
        }

        public void EnumSessions(out IEnumerator enumUnknown)
        {
            // Enumerates a list built for this call only, so later changes to the patient's
            // sessions do not affect it.
            enumUnknown = Sessions().GetEnumerator();
        }

        /// <summary>
        /// The newest setup the module stored for this patient; null when there is none.
        /// </summary>
        public void GetClientSetup(uint moduleID, out byte[] clientSetup)
        {
            // Sorts the module's setups by CreateDate, oldest first, and takes the last one. For
            // example, with setups created at t1 < t2, the t2 setup is returned. A null or empty
            // result gives null.
            PatientSetup setup = (m_MainProxy.GetClientIF().GetPatientSetup(m_MainProxy.InstanceID, ID, (int)moduleID) ?? new PatientSetup[0]).OrderBy(s => s.CreateDate).LastOrDefault();
            clientSetup = setup == null ? null : setup.Setup;
        }

        public void SetClientSetup(uint moduleID, byte[] clientSetup)
        {
            // Stamps the record with the local DateTime.Now. Because GetClientSetup picks the
            // latest CreateDate, the setup stored most recently is the one read back.
            m_MainProxy.GetClientIF().PutPatientSetup(m_MainProxy.InstanceID, new PatientSetup { CreateDate = DateTime.Now, PatientId = ID, ModuleId = (int)moduleID, Setup = clientSetup });
        }

        public string Address1
        {
            get { return Details.Address1; }
        }

        public string Address2
        {
            get { return Details.Address2; }
        }

        public string City
        {
            get { return Details.City; }
        }

        public string Province
        {
            get { return Details.Province; }
        }

        /// <summary>
        /// Exposes the record's Zip field.
        /// </summary>
        public string PostalCode
        {
            get { return Details.Zip; }
        }

        public string HomeTelephone
        {
            get { return Details.HomePhone; }
        }

        public string WorkTelephone
        {
            get { return Details.WorkPhone; }
        }

        public string Physician
        {
            get { return Details.Physician; }
        }

        public string Referral
        {
            get { return Details.Referral; }
        }

        public string Insurance1
        {
            get { return Details.Insurance1; }
        }

        public string Insurance2
        {
            get { return Details.Insurance2; }
        }

        public void GetSession(uint sessionID, out object sessionEx)
        {
            // Gives null when no session matches. A session with no actions reports ID 0, so
            // GetSession(0) returns the first such session in the list.
            sessionEx = Sessions().Find(s => s.ID == sessionID);
        }

        public void Refresh(object cookie)
        {
            // ID is evaluated from the old m_Patient before the assignment happens. A null result
            // from the client keeps the current patient.
            m_Patient = m_MainProxy.GetClientIF().GetPatient(m_MainProxy.InstanceID, ID) ?? m_Patient;
            // Clearing the cache makes the next Details read fetch the patient record from the
            // server again.
            m_Details = null;
        }
	}
	#endregion
}
