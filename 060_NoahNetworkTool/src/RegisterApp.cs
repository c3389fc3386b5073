using System;
using Privevex.Noah.ClientIF;

namespace NoahNetworkTool
{
	class RegisterApp
	{
		private INoahClient NoahClient = null;
		private NoahClientConnect NCConnect = null;

		private String _companyName;
		/// <summary>
		/// Kept equal to the value in NetworkTest.
		/// </summary>
		private int InstanceID = 20130;
		private String UtilityName;
		private NoahAppType UtilityType;
		private String UtilityCmdLineArgs;

		public void Connect()
		{
		}

		public void Disconnect()
		{
		}
		/// <summary>
		/// exeStartIn is the directory of the running executable, not the file path.
		/// </summary>
		public void Install(string exeStartIn)
		{
		}
		public void Uninstall()
		{
		}
	}

}
