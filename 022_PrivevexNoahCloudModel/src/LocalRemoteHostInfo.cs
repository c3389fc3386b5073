using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// What the cloud keeps about a remote host installed at a customer's site, by its identifier
	/// </summary>
	public class LocalRemoteHostInfo
	{
		public Guid RemoteHostId
		{
			get;
			set;
		}
	}
}
