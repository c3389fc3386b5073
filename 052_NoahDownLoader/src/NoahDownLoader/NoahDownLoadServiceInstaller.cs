using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;
using System.Runtime.InteropServices;
using CommonUtil;
using log4net;

namespace NoahDownLoader
{
    [RunInstaller(true)]
    public class NoahDownLoadServiceInstaller : Installer
    {
        public ServiceProcessInstaller serviceProcessInstaller1;
        public ServiceInstaller serviceInstaller1;
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;


        public NoahDownLoadServiceInstaller()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller.Username = null;
            serviceProcessInstaller.Password = null;

            serviceInstaller.DisplayName = NoahDownLoadService.NoahServiceName;
            serviceInstaller.ServiceName = NoahDownLoadService.NoahServiceName;
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            serviceInstaller.AfterInstall += serviceInstaller1_AfterInstall;
            serviceInstaller.ServicesDependedOn = new string[] { "RemoteRegistry" };

            Installers.AddRange
               (new Installer[] { serviceProcessInstaller, serviceInstaller });
            this.AfterInstall += NoahDownLoadServiceInstaller_AfterInstall;

            if (log4net.l.log.IsDebugEnabled)
            {
                log4net.l.log.DebugFormat("InitializeComponent: ");
            }


        }

        private void NoahDownLoadServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            int SC_MANAGER_ALL_ACCESS = 0;
            int openedService = 0;
            int lockedDB = 0;
            bool didNotFail;
            bool retVal;
            modAPI.SERVICE_FAILURE_ACTIONS SFA = default(modAPI.SERVICE_FAILURE_ACTIONS);
            modAPI.SC_ACTION[] arSA = new modAPI.SC_ACTION[3];
            IntPtr p;
            p = default(IntPtr);

            try
            {
                SC_MANAGER_ALL_ACCESS = modAPI.OpenSCManagerA(null, null, modAPI.ServiceControlManagerType.SC_MANAGER_ALL_ACCESS);

                if (SC_MANAGER_ALL_ACCESS < 1)
                {
                    log4net.l.log.ErrorFormat("SC_MANAGER_ALL_ACCESS = {0} ", SC_MANAGER_ALL_ACCESS.ToString());
                    throw new Exception("Unable to open SC Manager");
                }

                lockedDB = modAPI.LockServiceDatabase(SC_MANAGER_ALL_ACCESS);
                if (lockedDB < 1)
                {
                    log4net.l.log.ErrorFormat("lockedDB = {0} ", lockedDB.ToString());
                    throw new Exception("Unable to lock Service Database");
                }

                openedService = modAPI.OpenServiceA(SC_MANAGER_ALL_ACCESS, NoahDownLoadService.NoahServiceName, modAPI.ACCESS_TYPE.SERVICE_ALL_ACCESS);

                if (openedService < 1)
                {
                    log4net.l.log.ErrorFormat("openedService = {0} ", openedService.ToString());
                    throw new Exception("Unable to open service");
                }

                modAPI.ServiceType serviceType = modAPI.ServiceType.SERVICE_WIN32_OWN_PROCESS | modAPI.ServiceType.SERVICE_INTERACTIVE_PROCESS;
                didNotFail = modAPI.ChangeServiceConfigA(openedService, serviceType, -1, -1, null, null, 0, null, null, null, null);

                if (didNotFail != true)
                {
                    log4net.l.log.ErrorFormat("didNotFail = {0} ", didNotFail.ToString());
                    throw new Exception("Unable to change service config...");
                }

                // Give the service a description (mainly for cosmetic reasons)
                modAPI.SERVICE_DESCRIPTION assd;
                assd.lpDescription = "This service provides and secures the network connection to the Instituts Server. We cannot ensure, that it is working without this connection. So, do not shut it down unless you really know what you are doing.(PRIVEVEX © 2012-2017)";
                retVal = modAPI.ChangeServiceConfig2A(openedService, modAPI.InfoLevel.SERVICE_CONFIG_DESCRIPTION, ref assd);

                if (retVal != true)
                {
                    log4net.l.log.ErrorFormat("didNotFail = {0} ", retVal.ToString());
                    throw new Exception("Unable to change service config2...");
                }

                // Recovery is elapsed time after which all failure actions
                // are reset to the NO_ACTION state, if the service runs
                // without a fault.
                SFA.dwResetPeriod = 10 * 60; // seconds := 10 minutes

                SFA.lpRebootMsg = "The Noah network service stopped due to a failure. It's being restarted...";
                SFA.lpCommand = @"""NoahNetworkTray.exe"" restart";
                SFA.cActions = arSA.Length;

                arSA[0].Delay = 20 * 1000; // 20 seconds
                arSA[0].SCActionType = modAPI.SC_ACTION_TYPE.SC_ACTION_RESTART;

                arSA[1].Delay = 20 * 1000;
                arSA[1].SCActionType = modAPI.SC_ACTION_TYPE.SC_ACTION_RESTART;

                arSA[2].Delay = 20 * 1000;
                arSA[2].SCActionType = modAPI.SC_ACTION_TYPE.SC_ACTION_RESTART;

                // We need to copy the INDIVIDUAL actions to the unmanaged/system heap - then
                // we'll copy the unmanaged version to the SFA structure
                p = Marshal.AllocHGlobal(Marshal.SizeOf(default(modAPI.SC_ACTION)) * 3);
                modAPI.CopyMemory(p, arSA, Marshal.SizeOf(default(modAPI.SC_ACTION)) * 3);
                SFA.lpsaActions = p.ToInt32();

                // Change/set the service configuration option
                retVal = modAPI.ChangeServiceConfig2A(openedService, modAPI.InfoLevel.SERVICE_CONFIG_FAILURE_ACTIONS, ref SFA);

                // Check again
                if (retVal != true)
                {
                    log4net.l.log.ErrorFormat("didNotFail = {0} ", retVal.ToString());
                    throw new Exception("Unable to change service config2...");
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("ex= {0} ", (object)ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                // Free the unmanaged memory (to prevent memory leaks)
                System.Runtime.InteropServices.Marshal.FreeHGlobal(p);

                // Close all handles
                if (openedService > 0)
                {
                    modAPI.CloseServiceHandle(openedService);
                }

                if (lockedDB > 0)
                {
                    modAPI.UnlockServiceDatabase(lockedDB);
                }

                if (SC_MANAGER_ALL_ACCESS != 0)
                {
                    modAPI.CloseServiceHandle(SC_MANAGER_ALL_ACCESS);
                }
            }
        }

        private void InitializeComponent()
        {

        }

        private void serviceInstaller1_AfterInstall(object sender, InstallEventArgs e)
        {

        }

        private void serviceInstaller1_Committed(object sender, InstallEventArgs e)
        {
            System.Management.ConnectionOptions options = new System.Management.ConnectionOptions();
            options.Impersonation = System.Management.ImpersonationLevel.Impersonate;
            System.Management.ManagementScope scope = new System.Management.ManagementScope("\\\\" + "localhost" + "\\root\\cimv2", options);
            scope.Connect();
            System.Management.ManagementObject wmiService;
            wmiService = new System.Management.ManagementObject("Win32_Service.Name='" + serviceInstaller.ServiceName + "'");
            System.Management.ManagementBaseObject InParam = wmiService.GetMethodParameters("StartService");
            InParam["DelayedAutoStart"] = true;
            wmiService.InvokeMethod("StartService", InParam, null);
        }
    }
}
