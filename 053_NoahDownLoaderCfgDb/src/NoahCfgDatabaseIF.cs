using Privevex.Noah.ClientIF;
using NoahSystemCS_SharedLib;
using System;
using System.Security.Cryptography;

using NoahDataInterfaces;

namespace NoahDownLoaderCfgDb
{
	/// <summary>
	/// Every member returns an empty or default result: counts are 0, lookups return null and the
	/// ref/out parameters are left unchanged, so callers must cope with empty data.
	/// </summary>
	public class NoahCfgDatabaseIF : IDisposable
	{
		private INoahClient NoahClient = null;
		private readonly NoahClientConnect NCConnect;

		/// <summary>
		/// Instance identifier: used to identify the clients, eg. in NoahDownloaderCfgDB
		/// </summary>
		private readonly int InstanceID = 0;

		#region IDisposable Members

		private bool disposed;

		/// <summary>
		/// Dispose does nothing and does not set disposed, so calling it more than once is
		/// harmless.
		/// </summary>
		public void Dispose()
		{
		}

		protected virtual void InternalDispose(bool disposing)
		{
		}

		#endregion

		/// <summary>
		/// resultRemote is left as the caller passed it in.
		/// </summary>
		public int GetNumberOfConnectedClients(ref int resultRemote)
		{
			return (0);
		}

		private string GetIP(string address)
		{
			return null;
		}


		public void GetDbProperties(ref string dbType, ref string dbSize)
		{
		}

		public void GetWELVOLIALicensInfo(ref string endUserCompany, ref string serialNo, ref string dayToGo)
		{
		}

		public void GetNoahMobileInforef(ref bool isLanEnabled, ref bool isInternetEnabled)
		{
		}

		public void GetLicensInfo(ref string endUserCompany, ref string serialNo)
		{
		}

		public void GetConfiguration(string scope, string property,
				out object value)
		{
			// The out value is always a new, empty Noah4ConfigurationDataByPropertyValue and never
			// null, unlike the array overload, which returns null.
			value = new NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue();
		}

		public Noah4ConfigurationDataByPropertyValue[] GetConfiguration(string scope, string property)
		{
			return null;
		}

		public void SaveConfiguration(string scope, string property, string value)
		{
		}

		private object NoahClientGPDPHandler(NoahSystemCS_SharedLib.Noah4EngineCommand cmd)
		{
			return null;
		}

		private object NoahClientGPDP2Handler(NoahSystemCS_SharedLib.Noah4SystemCommand cmd)
		{
			return null;
		}

		public string GetRemotePCIdentifierGuid()
		{
			return null;
		}
	}
}
