/*
 * Sets the Windows recovery actions of one service: the caller fills the failure properties and
 * ServiceName, then calls SetRecovryActions. It opens the service control manager and the service,
 * packs each action's type and delay into an unmanaged array of int pairs, and passes that array
 * through SERVICE_FAILURE_ACTIONS to ChangeServiceConfig2. FailureAction carries one type and
 * delay pair into that packing. Errors are written to the log instead of being thrown to the
 * caller.
 */
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Data.SqlServerCe;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Management;
using NoahCfgDatabaseInterface;
using NoahDataInterfaces;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Data.SqlClient;

namespace NoahCfgDatabaseInterface
{
    public class NoahCfgSetRecoveryActions
    {
        /// <summary>
        /// Sequential layout of one action as its type followed by its delay, the same two-int
        /// shape SetRecovryActions writes into unmanaged memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SC_ACTION
        {
            public int type;
            public UInt32 dwDelay;
        }
        private const int SERVICE_ALL_ACCESS = 983551;
        private const int SC_MANAGER_ALL_ACCESS = 983103;
        private const int SERVICE_CONFIG_DESCRIPTION = 0x1;
        private const int SERVICE_CONFIG_FAILURE_ACTIONS = 0x2;
        private const int SERVICE_NO_CHANGE = -1;
        private const int ERROR_ACCESS_DENIED = 0x5;
        [DllImport("advapi32.dll")]
        public static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, int dwDesiredAccess);

        [DllImport("advapi32.dll")]
        public static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, int dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2")]
        public static extern bool ChangeServiceFailureActions(IntPtr hService, int dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref SERVICE_FAILURE_ACTIONS lpInfo);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SERVICE_FAILURE_ACTIONS
        {
            public int dwResetPeriod;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpRebootMsg;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpCommand;
            public int cActions;
            public IntPtr lpsaActions;
        }
        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig2W", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool QueryServiceConfig2(
            IntPtr hService,
            uint dwInfoLevel,
            IntPtr buffer,
            uint cbBufSize,
            out uint pcbBytesNeeded);
        [DllImport("kernel32.dll")]
        public static extern int GetLastError();
        /// <summary>
        /// The three RecoverAction properties must be set before SetRecovryActions, which uses them
        /// for the first, second and later failures.
        /// </summary>
        public RecoverAction FirstFailure { get; set; }
        public int FirstFailureDelay { get; set; }
        public RecoverAction SecondFailure { get; set; }
        public int SecondFailureDelay { get; set; }
        public RecoverAction SubsequentFailure { get; set; }
        public int SubsequentFailureDelay { get; set; }
        /// <summary>
        /// Must name an installed service, otherwise OpenService yields a zero handle and nothing
        /// is changed.
        /// </summary>
        public string ServiceName { get; set; }
        public void SetRecovryActions()
        {
            IntPtr hSCManager = IntPtr.Zero;
            IntPtr hService = IntPtr.Zero;
            IntPtr lpInfo = IntPtr.Zero;
            // The service control manager is Windows only; elsewhere nothing is configured.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            try
            {
                hSCManager = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);

                // A zero handle means the call failed, so the method returns quietly without
                // logging.
                if (hSCManager.ToInt64() <= 0)
                    return;

                hService = OpenService(hSCManager, ServiceName, SERVICE_ALL_ACCESS);
                if (hService.ToInt64() <= 0)
                    return;

                // Define Actions
                ArrayList lstActions = new ArrayList();
                // Delays are in milliseconds: 1000 * 60 is 60000 (one minute) here, 120000 (two
                // minutes) for the second failure, and 0 for later failures.
                lstActions.Add(new FailureAction(FirstFailure, 1000 * 60));
                lstActions.Add(new FailureAction(SecondFailure, 1000 * 60 * 2));
                lstActions.Add(new FailureAction(SubsequentFailure, 0));

                int numActions = lstActions.Count;
                // Two ints per action, so three actions give six slots, for example [first type,
                // 60000, second type, 120000, subsequent type, 0].
                int[] arrActions = new int[numActions * 2];
                int i = 0;
                foreach (FailureAction action in lstActions)
                {
                    arrActions[i++] = (int)(action.Type);
                    arrActions[i++] = action.Delay;
                }


                // Allocate Memory
                lpInfo = Marshal.AllocHGlobal(numActions * 8);
                // The buffer has numActions * 8 bytes, four bytes each for type and delay, so for
                // three actions 24 bytes hold the six ints copied here.
                Marshal.Copy(arrActions, 0, lpInfo, (numActions * 2));

                // Create SERVICE_FAILURE_ACTIONS struct
                SERVICE_FAILURE_ACTIONS objSfa = new SERVICE_FAILURE_ACTIONS();
                objSfa.cActions = numActions;
                objSfa.dwResetPeriod = 0;
                objSfa.lpCommand = null;
                objSfa.lpRebootMsg = null;
                // Points the struct at the packed array; cActions tells the API how many pairs it
                // holds.
                objSfa.lpsaActions = new IntPtr(lpInfo.ToInt64());
                // Only an access-denied failure raises an exception, and the catch below logs it;
                // any other failure falls through to the free without notice.
                if (!ChangeServiceFailureActions(hService, SERVICE_CONFIG_FAILURE_ACTIONS, ref objSfa))
                {
                    if (GetLastError() == ERROR_ACCESS_DENIED)
                    {
                        throw new Exception("Access Denied while setting Failure Actions");
                    }
                }
                // The array is freed only after ChangeServiceFailureActions has read it.
                Marshal.FreeHGlobal(lpInfo);
                lpInfo = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                // Every exception stops here, so callers get no signal that the recovery actions
                // were not set.
                LogFile.log.ErrorFormat("NoahCfgSetRecoveryActions::SetRecovryActions: {0}", ex);
            }
        }
    }

    /// <summary>
    /// One recovery step: the action to take and the delay in milliseconds before it runs.
    /// </summary>
    public class FailureAction
    {
        private RecoverAction type;
        private int delay;
        public FailureAction()
        {
        }
        public FailureAction(RecoverAction actionType, int actionDelay)
        {
            this.type = actionType;
            this.delay = actionDelay;
        }
        public RecoverAction Type
        {
            set { type = value; }
            get { return type; }
        }
        public int Delay
        {
            set { delay = value; }
            get { return delay; }
        }
    }
}
