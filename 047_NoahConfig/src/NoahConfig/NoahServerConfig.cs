/*
 * Gives the program one static place to read and change server service settings. The five
 * properties keep no state of their own and forward each get and set straight to
 * ServerSettings.Instance, so every read reflects the current stored value. The three methods
 * instead hand their work to a new NoahClientConnect through its NoConnectCall methods, which take
 * no session handle.
 */
using CoreUtil;
using Privevex.Noah.ClientIF;

namespace NoahConfig
{
	class NoahServerConfig
	{
		static public string ManagedDatabaseInterface
		{
			get
			{
				return ServerSettings.Instance.ManagedDatabaseInterface;
			}
			set
			{
				ServerSettings.Instance.ManagedDatabaseInterface = value;
			}
		}

		static public string HIPAALogInterface
		{
			get
			{
				return ServerSettings.Instance.HIPAALogInterface;
			}
			set
			{
				ServerSettings.Instance.HIPAALogInterface = value;
			}
		}

		static public bool HIPAALogEnabled
		{
			get
			{
				return ServerSettings.Instance.HIPAALogEnabled;
			}
			set
			{
				ServerSettings.Instance.HIPAALogEnabled = value;
			}
		}

		static public bool RESTCommunication
		{
			get
			{
				return ServerSettings.Instance.RESTCommunication;
			}
			set
			{
				ServerSettings.Instance.RESTCommunication = value;
			}
		}

		static public bool BroadCastEnabled
		{
			get
			{
				return ServerSettings.Instance.BroadCastEnabled;
			}
			set
			{
				ServerSettings.Instance.BroadCastEnabled = value;
			}
		}

		/// <summary>
		/// Used by -dbifrss; unlike the ManagedDatabaseInterface setter, which writes
		/// ServerSettings, this passes the path to NoahClientConnect.
		/// </summary>
		static public void ManagedDatabaseInterface2(string file)
		{ // Register Database interface in NoahServerService, no need for connection
			NoahClientConnect cnn = new NoahClientConnect();
			cnn.RegisterDatabaseInterfaceNoConnectCall(file);
		}

		static public void StopNoahServerService()
		{ // Stop NoahServerService in a controlled manner
			NoahClientConnect cnn = null;
			int lHandle = -1;

			cnn = new NoahClientConnect();
			cnn.StopNoahServerNoConnectCall();
		}

		static public void StartNoahServerService()
		{ // Start NoahServerService 
			NoahClientConnect cnn = null;

			try
			{
				cnn = new NoahClientConnect();
				cnn.StartNoahServerNoConnectCall();
			}
			finally
			{
				cnn = null;
			}

		}
	}
}
