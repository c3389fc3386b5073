using Privevex.Noah.ClientIF;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

using NoahDataInterfaces;

namespace NoahDownLoaderCfgDb
{
	/// <summary>
	/// The downloader's view of the NOAH configuration, licence and database, through a NOAH client
	/// connection made by the constructor and closed by Dispose. A value the server does not report
	/// leaves the ref parameter unchanged.
	/// </summary>
	public class NoahCfgDatabaseIF : IDisposable
	{
		private INoahClient NoahClient = null;
		private readonly NoahClientConnect NCConnect;

		/// <summary>
		/// Instance identifier: used to identify the clients, eg. in NoahDownloaderCfgDB
		/// </summary>
		private readonly int InstanceID = 0;

		public NoahCfgDatabaseIF()
		{
			NCConnect = new NoahClientConnect();
			NoahClient = NCConnect.Connect(null, NoahAppType.USER5, out InstanceID);
		}

		#region IDisposable Members

		private bool disposed;

		/// <summary>
		/// Disconnects once; calling it again is harmless.
		/// </summary>
		public void Dispose()
		{
			InternalDispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void InternalDispose(bool disposing)
		{
			if (disposed)
				return;
			if (disposing && NoahClient != null)
				NCConnect.Disconnect(InstanceID);
			NoahClient = null;
			disposed = true;
		}

		#endregion

		/// <summary>
		/// Clients connected from this PC; resultRemote gets those connected from other PCs.
		/// </summary>
		public int GetNumberOfConnectedClients(ref int resultRemote)
		{
			ConnectedClientInfo[] clients = NoahClient.GetConnectedClients(InstanceID) ?? new ConnectedClientInfo[0];
			HashSet<string> local = new HashSet<string>(Dns.GetHostAddresses(Dns.GetHostName()).Select(a => a.ToString())) { "127.0.0.1", "::1" };
			int result = clients.Count(c => local.Contains(GetIP(c.IpAddress)));
			resultRemote = clients.Length - result;
			return (result);
		}

		/// <summary>
		/// The address itself, or the first IPv4 address of a host name; "" when it cannot be resolved.
		/// </summary>
		private string GetIP(string address)
		{
			IPAddress ip;
			if (IPAddress.TryParse(address, out ip))
				return ip.ToString();
			try
			{
				IPAddress[] all = Dns.GetHostAddresses(address);
				return (all.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? all.FirstOrDefault())?.ToString() ?? "";
			}
			catch (SocketException)
			{
				return "";
			}
		}


		public void GetDbProperties(ref string dbType, ref string dbSize)
		{
			Dictionary<string, object> props = NoahClientGPDP2Handler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetDatabaseProperties }) as Dictionary<string, object>;
			if (props == null)
				return;
			if (props.ContainsKey("DatabaseType"))
				dbType = Convert.ToString(props["DatabaseType"]);
			if (props.ContainsKey("DatabaseSize"))
				dbSize = Convert.ToString(props["DatabaseSize"]);
		}

		/// <summary>
		/// From the configuration scope "WELVOLIA" (EndUserCompany, SerialNumber, DaysToGo).
		/// </summary>
		public void GetWELVOLIALicensInfo(ref string endUserCompany, ref string serialNo, ref string dayToGo)
		{
			endUserCompany = GetConfigurationValue("WELVOLIA", "EndUserCompany") ?? endUserCompany;
			serialNo = GetConfigurationValue("WELVOLIA", "SerialNumber") ?? serialNo;
			dayToGo = GetConfigurationValue("WELVOLIA", "DaysToGo") ?? dayToGo;
		}

		/// <summary>
		/// From the configuration scope "NoahMobile" (LANEnabled, InternetEnabled).
		/// </summary>
		public void GetNoahMobileInforef(ref bool isLanEnabled, ref bool isInternetEnabled)
		{
			bool b;
			if (bool.TryParse(GetConfigurationValue("NoahMobile", "LANEnabled"), out b))
				isLanEnabled = b;
			if (bool.TryParse(GetConfigurationValue("NoahMobile", "InternetEnabled"), out b))
				isInternetEnabled = b;
		}

		public void GetLicensInfo(ref string endUserCompany, ref string serialNo)
		{
			LicenseInfo info = NoahClient.GetLicenseInfo(InstanceID);
			if (info == null)
				return;
			endUserCompany = info.EndUserCompany;
			serialNo = info.N3SerialNumber;
		}

		public void GetConfiguration(string scope, string property,
				out object value)
		{
			// The out value is never null: the first stored entry, or a new, empty
			// Noah4ConfigurationDataByPropertyValue when there is none.
			Noah4ConfigurationDataByPropertyValue[] values = GetConfiguration(scope, property);
			value = values != null && values.Length > 0 ? values[0] : new NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue();
		}

		/// <summary>
		/// The entries stored for scope and property; null when there are none.
		/// </summary>
		public Noah4ConfigurationDataByPropertyValue[] GetConfiguration(string scope, string property)
		{
			return NoahClientGPDPHandler(new Noah4EngineCommand
			{
				Command = Noah4EngineCommandEnum.GetConfigurationData,
				Data = new Noah4ConfigurationDataByPropertyValue { Scope = scope, Property = property }
			}) as Noah4ConfigurationDataByPropertyValue[];
		}

		public void SaveConfiguration(string scope, string property, string value)
		{
			NoahClientGPDPHandler(new Noah4EngineCommand
			{
				Command = Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue,
				Data = new Noah4ConfigurationDataByPropertyValue { Scope = scope, Property = property, Value = value }
			});
		}

		private string GetConfigurationValue(string scope, string property)
		{
			Noah4ConfigurationDataByPropertyValue[] values = GetConfiguration(scope, property);
			return values != null && values.Length > 0 ? values[0].Value : null;
		}

		private object NoahClientGPDPHandler(NoahSystemCS_SharedLib.Noah4EngineCommand cmd)
		{
			object data = cmd;
			NoahClient.HandleNoahDataWrapper(InstanceID, ref data);
			return data;
		}

		private object NoahClientGPDP2Handler(NoahSystemCS_SharedLib.Noah4SystemCommand cmd)
		{
			object data = cmd;
			NoahClient.HandleNoahDataWrapper(InstanceID, ref data);
			return data;
		}

		/// <summary>
		/// The modules installed in Noah.
		/// </summary>
		public List<IModule> GetModules()
		{
			return NoahClient.GetModules(InstanceID);
		}

		public string GetRemotePCIdentifierGuid()
		{
			return NoahClientGPDP2Handler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPcIdentifier }) as string;
		}
	}
}
