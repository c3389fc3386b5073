namespace NoahNetworkTool
{
	class PingHost
	{
		public static void DisplayIPAddresses()
		{
		}
		public bool ping(string host, int PingWaitTime)
		{
			// Always reports success regardless of host or wait time.
			return true;
        }
	}
}
