/*
 * Shared helpers for the client interface: a logical call-context slot that carries one object
 * along with remoting calls, sentinel instance ids, native SID and account lookups, and the naming
 * and creation of cross-process wait handles. MakeWaitHandleName turns a path into a stable handle
 * name, so separate processes that point at the same path meet on the same mutex or event.
 * MutexSessionIndepend creates such a mutex with an access list wide enough for other sessions and
 * accounts to open it. The call-context methods must be used in set-then-reset order, because
 * SetObject expects the slot to be empty.
 */
using System;
using System.Data.SqlTypes;
using System.Threading;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Runtime.InteropServices;
using System.Diagnostics;
using log4net;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Privevex.Security;
using System.Security.Cryptography;

namespace Privevex.Noah.ClientIF
{
    public class Common
    {
        public const String NetPerfCallReasonPrefix = "-r";

        public enum NetPerfReason
        {
            Check = 0,
            ThresholdTimeExceeded = 1,
            ServerConnectionLost = 2,
            ReestablishServerConnection = 3,
        }

        internal static NoahVersion NoahClientVersion = new NoahVersion();

        /// <summary>
        /// Serializable and ILogicalThreadAffinative, so the remoting runtime copies this wrapper
        /// into outgoing call messages; whatever is put in Data must therefore be serializable as
        /// well.
        /// </summary>
        [Serializable]
        private class NCSharedData : ILogicalThreadAffinative
        {
            public object Data { get; set; }
        }
        public static class NoahCallContextClass
        {
            private static String NCSharedDataKey = "NC";

            public static object GetObject()
            {
                // The as cast makes this return null both when the slot is empty and when it holds
                // some other type.
                NCSharedData cc = System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(NCSharedDataKey) as NCSharedData;
                return cc == null ? null : cc.Data;
            }

            public static object GetResetObject()
            {
                NCSharedData cc = System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(NCSharedDataKey) as NCSharedData;
                object o = cc == null ? null : cc.Data;
                // Frees the slot after reading it, so the next SetObject on this logical thread
                // finds the slot empty.
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot(NCSharedDataKey);
                return o;
            }

            public static void ResetObject()
            {
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot(NCSharedDataKey);
            }

            public static void SetObject(object o)
            {
                NCSharedData cc = System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(NCSharedDataKey) as NCSharedData;
                // Debug builds stop here if a value is still set, so callers must clear the slot
                // with ResetObject or GetResetObject before setting it again.
                System.Diagnostics.Debug.Assert(cc == null);
                cc = new NCSharedData();
                cc.Data = o;
                System.Runtime.Remoting.Messaging.CallContext.LogicalSetData(NCSharedDataKey, cc);
            }
        }

        /// <summary>
        /// Sentinel instance ids. GetNoahClientDataNoConnectCall puts InstanceIDNotSet or
        /// InstanceIDNoInitCall into the call context, and NoahClientConnect starts its own
        /// instance id at InstanceIDNotSet.
        /// </summary>
        public const int InstanceIDNotSet = 0;
        public const int InstanceIDNoEvent = -1;
        public const int InstanceIDAllEvent = -2;
        public const int InstanceIDNoInitCall = -3;

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetCurrentProcessId();

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ProcessIdToSessionId(uint ProcessID, out uint SessionID);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool ConvertSidToStringSid(IntPtr sid, [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool ConvertStringSidToSid([In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid, ref IntPtr sid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LookupAccountSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            IntPtr sid,
            [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder name,
            ref Int32 cbName,
            StringBuilder referencedDomainName,
            ref Int32 cbReferencedDomainName,
            out Int32 use
            );

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            [In, MarshalAs(UnmanagedType.LPTStr)] string accountName,
            IntPtr sid,
            ref Int32 cbSid,
            StringBuilder referencedDomainName,
            ref Int32 cbReferencedDomainName,
            out Int32 use
            );

        public static string PathTailRemove(string Path)
        {
            String SplitChar = "\\";
            // Strips every trailing backslash, not just one, so C:\Data\\ becomes C:\Data.
            return Path.TrimEnd(SplitChar[0]);
        }

        public static string MakeWaitHandleName(string Path)
        {
            // Trimming and lowercasing make the result independent of case and trailing
            // backslashes, so C:\Noah\ and c:\noah produce the same handle name; the MD5 text is
            // prefixed with hs.
            string proc = PathTailRemove(Path).ToLower();
            string ret = String.Format("hs{0}", EncryptionPrivevex.CalcMd5(Encoding.Unicode, proc));

            Log.Logger.DebugFormat("NoahName={0}, WaitHandleName={1}", proc, ret);
            return ret;
        }

        public static Mutex MutexSessionIndepend(bool InitialOwned, string MutexName, out bool CreatedNew)
        {
            bool Created;
            Mutex myMutex;
            
            try
            {
                // An existing mutex means another process created it first. Asking for initial
                // ownership in that case is refused with NCLockObtain, instead of quietly
                // returning a mutex this thread does not own.
                myMutex = Mutex.OpenExisting(MutexName);

                if (InitialOwned == true)
                    throw new NCLockObtain("Mutex created for newly started NOAH Session");
                else
                    Created = false;
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // Reached only when no mutex of that name exists yet; any other exception from
                // OpenExisting goes to the caller. The access list lets everyone wait on the mutex
                // and read its permissions, and gives full control to local system, authenticated
                // users and administrators.
                MutexSecurity mutexSecurity = new MutexSecurity();
                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), MutexRights.FullControl, AccessControlType.Allow));
                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.Synchronize, AccessControlType.Allow));
                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.ReadPermissions, AccessControlType.Allow));
                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), MutexRights.FullControl, AccessControlType.Allow));
                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null), MutexRights.FullControl, AccessControlType.Allow));

                // Created tells whether this call made the mutex. If another process creates it
                // between OpenExisting and this constructor, Created is false.
                myMutex = new Mutex(InitialOwned, MutexName, out Created, mutexSecurity);
            }

            CreatedNew = Created;
            return myMutex;
        }

        public static NoahProperties GetNoahProperties()
        {
            return NoahClientConnect.GetNoahProperties();
        }

        /// <summary>
        /// Turns a SID string into domain\name using the usual two-call pattern. The first
        /// LookupAccountSid, made with null buffers, only fills nameSize and domainSize; the
        /// buffers are then sized from those values and the second call fills them. If the second
        /// call fails, the domain part is left out and the result starts with a backslash.
        /// </summary>
        public static string GetSIDName(string sid)
        {
            IntPtr Sid = new IntPtr();
            int nameSize = 0;
            int domainSize = 0;
            int accessType = 0;
            string domainName = null;
            StringBuilder name = null;
            StringBuilder domain = null;
            Common.ConvertStringSidToSid(sid, ref Sid);
            Common.LookupAccountSid(null, Sid, name, ref nameSize, domain, ref domainSize, out accessType);
            name = new StringBuilder(nameSize);
            domain = new StringBuilder(domainSize);
            if (Common.LookupAccountSid(null, Sid, name, ref nameSize, domain, ref domainSize, out accessType))
            {
                domainName = domain.ToString();
            }
            return domainName + "\\" + name.ToString();
        }

        public static string GetEveryoneSIDName()
        {
            // advapi32 exists on Windows only; elsewhere the group keeps its plain name.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return "Everyone";

            IntPtr Sid = new IntPtr();
            int nameSize = 0;
            int domainSize = 0;
            int accessType = 0;
            string domainName = null;
            StringBuilder name = null;
            StringBuilder domain = null;
            // The Everyone group's SID is built from its well-known type and looked up the same
            // way as in GetSIDName, so the name comes back as the local system spells it.
            // SetupChannel uses this name as the IPC channel's authorized group.
            SecurityIdentifier sidEveryone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            Common.ConvertStringSidToSid(sidEveryone.Value, ref Sid);
            Common.LookupAccountSid(null, Sid, name, ref nameSize, domain, ref domainSize, out accessType);
            name = new StringBuilder(nameSize);
            domain = new StringBuilder(domainSize);
            if (Common.LookupAccountSid(null, Sid, name, ref nameSize, domain, ref domainSize, out accessType))
            {
                domainName = domain.ToString();
            }
            return domainName + "\\" + name.ToString();
        }
    }
}
