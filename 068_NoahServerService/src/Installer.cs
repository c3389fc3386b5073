using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using NoahServerCore;
using NoahServerLib;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Net.NetworkInformation;

namespace NoahServerService {
	/// <summary>
	/// Picked up by installutil through RunInstaller; registers the service under
	/// ServerPrefs.ServerServiceName so the SCM name matches the name Service and StopThread use.
	/// </summary>
	[RunInstaller(true)]
	public class Installer : System.Configuration.Install.Installer {
		private System.ComponentModel.Container components = null;

		ServiceInstaller serviceInstaller;
		ServiceProcessInstaller processInstaller;

		public Installer() {
			InitializeComponent();

			// Any failure here is only traced, so installation can go on with an empty Installers
			// collection and register nothing.
			try {

				// service installer
				serviceInstaller     = new System.ServiceProcess.ServiceInstaller();
				// process installer
				processInstaller = new System.ServiceProcess.ServiceProcessInstaller();

				// service will run under system account
				processInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
				// service will have Automatic start type
				serviceInstaller.ServiceName   = ServerPrefs.ServerServiceName;
				// Automatic start under LocalSystem means the host comes up at boot with no user
				// logged on.
				serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
				// add installers to collection. Order is not important
				Installers.Add(serviceInstaller);
				Installers.Add(processInstaller);
			}
			catch(Exception e) {
				Trace.WriteLine(e);
			} 
	
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
