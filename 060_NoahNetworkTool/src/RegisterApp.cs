/*
 * Registers or unregisters this exe as an optional NOAH console utility through the NOAH client
 * service. Connect must come first and Disconnect last, as Main does.
 */
using System;
using System.IO;
using System.Reflection;
using Privevex.Noah.ClientIF;

namespace NoahNetworkTool
{
	class RegisterApp
	{
		private INoahClient NoahClient = null;
		private NoahClientConnect NCConnect = null;

		private String _companyName;
		private int InstanceID = 20130;
		private String UtilityName;
		private NoahAppType UtilityType;
		private String UtilityCmdLineArgs;

		/// <summary>
		/// Connects to the NOAH client service; the tool registers as an optional utility of the
		/// NOAH console, under the exe's own name.
		/// </summary>
		public void Connect()
		{
			_companyName = "PRIVEVEX";
			UtilityName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
			UtilityType = NoahAppType.NoahConsoleOptional;
			UtilityCmdLineArgs = "";
			NCConnect = new NoahClientConnect();
			// The service returns the instance ID here, overwriting the initial value, and
			// Install, Uninstall and Disconnect all pass that ID back.
			NoahClient = NCConnect.Connect(null, NoahAppType.USER5, out InstanceID);
		}

		public void Disconnect()
		{
			// Disconnect is skipped when Connect failed before a client was obtained.
			if (NoahClient != null)
				NCConnect.Disconnect(InstanceID);
			NoahClient = null;
		}
		public void Install(string exeStartIn)
		{
			// The registered program path is the start-in folder plus the exe name, so the tool
			// must run from its installed folder when /i is used.
			NoahClient.RegisterNoahApp(InstanceID, _companyName, UtilityName, UtilityType, Path.Combine(exeStartIn, UtilityName + ".exe"), exeStartIn, UtilityCmdLineArgs);
		}
		public void Uninstall()
		{
			NoahClient.UnregisterNoahApp(InstanceID, _companyName, UtilityName);
		}
	}

}
