using System;
using System.Configuration;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace Privevex.Noah.ClientService
{
    /// <summary>
    /// Picked up by the installer tool through RunInstaller, so the class must stay public with a
    /// parameterless constructor.
    /// </summary>
    [RunInstaller(true)]
    public class NCServiceInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceInstaller serviceInstaller;
        private System.ServiceProcess.ServiceProcessInstaller processInstaller;
        private IContainer components;

        public NCServiceInstaller()
        {
            InitializeComponent();

            AfterInstall += new InstallEventHandler(AfterInstallation);
            BeforeUninstall += new InstallEventHandler(BeforeUninstallation);

            // Service will run under system account
            // Service will have Start Type of Automatic
            processInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            // Here you can set properties on serviceInstaller
            //or register event handlers to run code during the installation 
            //process
            serviceInstaller.ServiceName = NCService.ClientServiceName;
            serviceInstaller.StartType = ServiceStartMode.Automatic;
           
            // LocalSystem needs no user name or password, so the install runs without prompting
            // for credentials.
            processInstaller.Account = ServiceAccount.LocalSystem;
            //Here you can set properties on processInstaller
            //or register event handlers to run code during the installation 
            //process
            Installers.Add(serviceInstaller);
            Installers.Add(processInstaller);
        }

        private void AfterInstallation(object sender, InstallEventArgs e)
        {
            // Console output shows only when the installer tool is run from a console.
            Console.WriteLine("After Install " + serviceInstaller.ServiceName);
        }

        private void BeforeUninstallation(object sender, InstallEventArgs e)
        {
            Console.WriteLine("Before Uninstall " + serviceInstaller.ServiceName);
        }

        protected override void Dispose(bool disposing)
        {
            // if we are disposing, we want to get rid
            // of our container object
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
