using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// The state of a remote host's link to the cloud, as the remote host reports it
	/// </summary>
	public class ConnectionStatus
	{
		public Guid RemoteHostId
		{
			get;
			set;
		}

		public ConnectionStatusType Status
		{
			get;
			set;
		}
	}
}
