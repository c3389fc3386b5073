using System;
using System.Runtime.InteropServices;

namespace NoahDownLoader
{
    /// <summary>
    /// The service control manager calls (advapi32, Windows only) the installer uses to set the
    /// service's type, description and restart-on-failure actions.
    /// </summary>
    internal static class modAPI
    {
        public enum ServiceControlManagerType
        {
            SC_MANAGER_ALL_ACCESS = 0xF003F
        }

        public enum ACCESS_TYPE
        {
            SERVICE_ALL_ACCESS = 0xF01FF
        }

        [Flags]
        public enum ServiceType
        {
            SERVICE_WIN32_OWN_PROCESS = 0x10,
            SERVICE_INTERACTIVE_PROCESS = 0x100
        }

        public enum InfoLevel
        {
            SERVICE_CONFIG_DESCRIPTION = 1,
            SERVICE_CONFIG_FAILURE_ACTIONS = 2
        }

        public enum SC_ACTION_TYPE
        {
            SC_ACTION_NONE = 0,
            SC_ACTION_RESTART = 1,
            SC_ACTION_REBOOT = 2,
            SC_ACTION_RUN_COMMAND = 3
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SC_ACTION
        {
            public SC_ACTION_TYPE SCActionType;
            public int Delay;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SERVICE_DESCRIPTION
        {
            public string lpDescription;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SERVICE_FAILURE_ACTIONS
        {
            public int dwResetPeriod;
            public string lpRebootMsg;
            public string lpCommand;
            public int cActions;
            public int lpsaActions;
        }

        [DllImport("advapi32.dll")]
        public static extern int OpenSCManagerA(string lpMachineName, string lpDatabaseName, ServiceControlManagerType dwDesiredAccess);

        [DllImport("advapi32.dll")]
        public static extern int OpenServiceA(int hSCManager, string lpServiceName, ACCESS_TYPE dwDesiredAccess);

        [DllImport("advapi32.dll")]
        public static extern int LockServiceDatabase(int hSCManager);

        [DllImport("advapi32.dll")]
        public static extern bool UnlockServiceDatabase(int hSCManager);

        [DllImport("advapi32.dll")]
        public static extern bool CloseServiceHandle(int hSCObject);

        [DllImport("advapi32.dll")]
        public static extern bool ChangeServiceConfigA(int hService, ServiceType dwServiceType, int dwStartType, int dwErrorControl, string lpBinaryPathName,
            string lpLoadOrderGroup, int lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword, string lpDisplayName);

        [DllImport("advapi32.dll")]
        public static extern bool ChangeServiceConfig2A(int hService, InfoLevel dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref SERVICE_DESCRIPTION lpInfo);

        [DllImport("advapi32.dll")]
        public static extern bool ChangeServiceConfig2A(int hService, InfoLevel dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref SERVICE_FAILURE_ACTIONS lpInfo);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr pDst, SC_ACTION[] pSrc, int ByteLen);
    }
}
