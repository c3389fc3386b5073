using System;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Keeps the last looked-up name and IP text, with their addresses, in static fields shared by
    /// all callers.
    /// </summary>
    public static class Network
    {
        static string EndPointDomainName;
        static string IPEndPointDomainName;
        static IPAddress EndPointAddress = IPAddress.None;
        static IPAddress IPEndPointAddress = IPAddress.None;

        public const int NO_ERROR = 0;

        /// <summary>
        /// Windows IP helper call that gives the index of the interface the routing table would use
        /// for an IPv4 address in network byte order; it returns NO_ERROR on success.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        static extern int GetBestInterface(UInt32 DestAddr, out UInt32 BestIfIndex);

        #region private methods

        /// <summary>
        /// Walks all unicast addresses of one interface, and for each family the last address seen
        /// wins; a family with no address leaves an empty string and index 0. Example: an interface
        /// with two IPv4 addresses reports the second.
        /// </summary>
        private static void GetIPaddressesAndIndex(IPInterfaceProperties properties,
                               out string IPv4, out int IPv4Index,
                                out string IPv6, out int IPv6Index)
        {
            IPv4 = ""; IPv6 = ""; IPv4Index = 0; IPv6Index = 0;

            foreach (UnicastIPAddressInformation ip in properties.UnicastAddresses)
            {
                if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    IPv4 = ip.Address.ToString();
                    IPv4Index = properties.GetIPv4Properties().Index;
                }

                if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    IPv6 = ip.Address.ToString();
                    IPv6Index = properties.GetIPv6Properties().Index;
                }
            }
        }

        public static void LogNetworkInterfaces()
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            //get interface index for further lookup
            LoggerManager.ProcessDataLogger.Info(" Network interfaces (Physical/Up)");
            var x = 0;
            foreach (NetworkInterface adapter in interfaces)
            {
                // IsNetworkAvailable(0) checks all interfaces, not this adapter, so it gives the
                // same answer on every pass and logs qualifying interface descriptions each time
                // it runs.
                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                Network.IsNetworkAvailable(0))
                {
                    string ipv4, ipv6;
                    int ipv4Index, ipv6Index;
                    var properties = adapter.GetIPProperties();

                    Network.GetIPaddressesAndIndex(adapter.GetIPProperties(), out ipv4, out ipv4Index, out ipv6, out ipv6Index);

                    // Adapters without an IPv4 address are skipped and counted among those not
                    // logged.
                    if (string.IsNullOrEmpty(ipv4))
                        continue;


                    LoggerManager.ProcessDataLogger.Info("Interface IPv4      = " + ipv4 + " (" + ipv4Index + ")");
                    LoggerManager.ProcessDataLogger.Info("Interface IPv6      = " + ipv6 + " (" + ipv6Index + ")");
                    LoggerManager.ProcessDataLogger.Info("Interface Id        = " + adapter.Id);
                    LoggerManager.ProcessDataLogger.Info("Interface Name      = " + adapter.Name);
                    LoggerManager.ProcessDataLogger.Info("Interface Speed     = " + adapter.Speed.ToString());
                    x++;
                }
            }
            // Example: 5 interfaces of which 2 were logged writes 3.
            LoggerManager.ProcessDataLogger.Info("Not logging network interfaces: " + (interfaces.Length - x));
        }

        /// <summary>
        /// Returns the last IPv4 address of the first interface whose IPv4 index equals
        /// adapterIndex, or an empty string when none does.
        /// </summary>
        private static string GetAddressfromAdapterIndex(uint adapterIndex)
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in interfaces)
            {
                string ipv4 = "", ipv6 = "";
                int ipv4Index, ipv6Index;

                Network.GetIPaddressesAndIndex(adapter.GetIPProperties(), out ipv4, out ipv4Index, out ipv6, out ipv6Index);

                if (ipv4Index == adapterIndex)
                    return ipv4;
            }
            return "";
        }

        #endregion

        #region public methods
        /// <summary>
        /// Returns the local IPv4 address chosen for reaching the given host name or IP text.
        /// Lookups are cached separately for names and IP text, so DNS runs only when the name
        /// differs from the last one.
        /// </summary>
        public static string GetIPv4Address(string endpointDomainNameOrIP, bool isDomainName = true)
        {
            string addressToReturn = "";
            uint BestIfIndex = 0;
            try
            {
                var ipAddress = IPAddress.None;
                if (isDomainName)
                {
                    //Use cached value if attempting to connect to same domain!
                    if (EndPointDomainName == null || EndPointDomainName != endpointDomainNameOrIP)
                    {
                        EndPointDomainName = endpointDomainNameOrIP;
                        IPAddress[] res = Dns.GetHostAddresses(Network.EndPointDomainName);
                        // Only the first address DNS returns is kept; an empty answer makes res[0]
                        // throw into the catch below.
                        IPAddress.TryParse(res[0].ToString(), out EndPointAddress);
                    }
                    ipAddress = EndPointAddress;
                }
                else
                {
                    //Use cached value if attempting to connect to same domain!
                    if (IPEndPointDomainName == null || IPEndPointDomainName != endpointDomainNameOrIP)
                    {
                        IPEndPointDomainName = endpointDomainNameOrIP;
                        IPAddress.TryParse(IPEndPointDomainName, out IPEndPointAddress);
                    }
                    ipAddress = IPEndPointAddress;
                }
                var ipEndPoint = new IPEndPoint(ipAddress, 0);
                try
                {
                    if (ipEndPoint.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // IPAddress.Address holds the IPv4 bytes in network order, the form
                        // GetBestInterface expects.
                        int ret = GetBestInterface((UInt32)ipEndPoint.Address.Address, out BestIfIndex);
                    }
                    else
                    {
                        int ret = GetBestInterface((UInt32)IPAddress.HostToNetworkOrder(ipEndPoint.Address.Address), out BestIfIndex);
                    }

                    // An index that no interface has gives an empty string, which the Parse below
                    // rejects.
                    addressToReturn = GetAddressfromAdapterIndex(BestIfIndex);
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    // Without iphlpapi (Mono on Linux) the routing table picks the source address:
                    // connecting a UDP socket sends nothing.
                    using (var socket = new Socket(ipAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
                    {
                        socket.Connect(ipAddress, 9);
                        addressToReturn = ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
                    }
                }

                var localEndPoint = new IPEndPoint(IPAddress.Parse(addressToReturn), 0);

                return addressToReturn;
            }
            catch (Exception e)
            {
                // BestIfIndex is still 0 when the failure came before the interface lookup.
                LoggerManager.ProcessDataLogger.Warn(String.Format("Interfaces not be found for endpoint: {0}, best result is using adapter with index: {1}", endpointDomainNameOrIP, BestIfIndex));
                return "0.0.0.0";
            }

        }

        public static bool IsNetworkAvailable()
        {
            return Network.IsNetworkAvailable(0);
        }

        /// <summary>
        /// True when any interface that is not loopback and is Up has at least one gateway, IPv4
        /// properties and a Speed, in bits per second, of at least minimumSpeed. Interfaces without
        /// a gateway never count, and with 0 the speed test passes for any such interface.
        /// </summary>
        public static bool IsNetworkAvailable(long minimumSpeed)
        {

            if (!NetworkInterface.GetIsNetworkAvailable())
                return false;

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                bool isNetworkInterface = ((ni.NetworkInterfaceType != NetworkInterfaceType.Loopback) &&
                                            (ni.OperationalStatus == OperationalStatus.Up));
                if (isNetworkInterface)
                    foreach (GatewayIPAddressInformation addrInfo in ni.GetIPProperties().GatewayAddresses)
                    {
                        if (ni.GetIPProperties().GetIPv4Properties() != null)
                        {
                            // Logs each qualifying interface's description except one named
                            // messagewire, compared in lower case.
                            if (!(ni.Description != null && ni.Description.ToLower() == "messagewire"))
                                LoggerManager.ProcessDataLogger.Info("Network paramaters -> Interface Description (" + ni.Description + ")");

                            // Determine if the MTU for the 
                            //NetworkInterface is equal to or exceeds the minimuSpeed..
                            if (ni.Speed >= minimumSpeed)
                            {
                                // Return true because this network is available.
                                return true;
                            }
                        }
                    }
            }

            // We got this far, so there is no network available that meets the criteria.
            return false;
        }
        #endregion
    }
}
