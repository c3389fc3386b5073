using System;
using System.Net.NetworkInformation;
using static log4net.l;

namespace NoahNetworkTool
{
	class PingHost
	{
		public static void DisplayIPAddresses()
		{
		}
		/// <summary>
		/// True when host answers an ICMP echo within PingWaitTime milliseconds; a host that cannot
		/// be resolved or pinged counts as not answering.
		/// </summary>
		public bool ping(string host, int PingWaitTime)
		{
			try
			{
				using (Ping p = new Ping())
					return p.Send(host, PingWaitTime).Status == IPStatus.Success;
			}
			catch (Exception e)
			{
				log.DebugFormat("Ping {0}: {1}", host, e.GetBaseException().Message);
				return false;
			}
        }
	}
}
