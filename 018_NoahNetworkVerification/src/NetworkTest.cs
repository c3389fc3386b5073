/*
 * Collects a snapshot of every network adapter on the machine and tests whether its DNS servers,
 * its gateways and the configured server can be reached. GetNetworkInfoforClient walks
 * NetworkInterface.GetAllNetworkInterfaces and turns each adapter into a NoahNetworkInterface. The
 * private mapping methods convert enum values to readable text and address collections to string
 * arrays. Those objects then feed IsDnsAvailable and IsGatewaysAvailable, which ping the stored
 * address strings and report 0, 1 or 2. isNoahConfiguredPortsOpen reads the machine settings and
 * hands off to IsNoahServerAvailble for a plain TCP connect, while IsNoahServerConnectable asks
 * BusinessAPI instead; the class keeps no state between calls.
 */
using log4net;
using System;
using System.Net.NetworkInformation;
using System.Net;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.NoahSettings;
using System.Net.Sockets;
using Log = log4net.l;

namespace NoahNetworkVerification
{
    public class NetworkTest
    {
        #region public methods


        /// <summary>
        /// Reports only whether the operating system considers some interface connected; it sends
        /// no traffic and proves nothing about reaching any particular host.
        /// </summary>
        public bool isAnyNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Returns the operating system's index of the IPv4 loopback interface, read fresh on each
        /// call.
        /// </summary>
        public int GetloopbackIndex()
        {           
               return NetworkInterface.LoopbackInterfaceIndex;
        }

        /// <summary>
        /// Builds one NoahNetworkInterface per adapter, in the order the framework enumerates them.
        /// On any exception the error is logged and the method still returns. The result is null if
        /// enumeration itself failed; otherwise it is an array whose slots from the failing adapter
        /// onward are null. Callers must therefore check both the array and each element.
        /// </summary>
        public NoahNetworkInterface[] GetNetworkInfoforClient()
        {
            NoahNetworkInterface[] retArray = null;
            // One variable serves as the mask output for every adapter, and it is copied into
            // SubnetMask right after each GetUnicastAddress call.
            string subNetMask = string.Empty;
            try
            {
                NetworkInterface[] nwInterface = NetworkInterface.GetAllNetworkInterfaces();
                int i = 0;
                // The array is sized to the adapter count up front; i tracks the next free slot
                // because foreach gives no index.
                retArray = new NoahNetworkInterface[nwInterface.Length];
                foreach (NetworkInterface netWorkInterface in nwInterface)
                {
                    NoahNetworkInterface noahNWInterface = new NoahNetworkInterface();
                    noahNWInterface.Description = netWorkInterface.Description;
                    noahNWInterface.Name = netWorkInterface.Name;
                    noahNWInterface.NetWorkId = netWorkInterface.Id;
                    noahNWInterface.Speed = netWorkInterface.Speed;
                    noahNWInterface.SupportsMultiCast = netWorkInterface.SupportsMulticast;
                    // Enum values are stored as display sentences, not enum names, so consumers
                    // comparing OperationalStatus must match these exact strings; for example, Up
                    // becomes "The network interface is up; it can transmit data packets".
                    noahNWInterface.OperationalStatus = GetOperationalStatus(netWorkInterface.OperationalStatus);
                    noahNWInterface.ReceiveOnly = netWorkInterface.IsReceiveOnly;
                    noahNWInterface.NetworkInterfaceType = GetNetworkInterfaceType(netWorkInterface.NetworkInterfaceType);
                    // A null collection yields a null array and an empty one yields an empty
                    // array; IsDnsAvailable and IsGatewaysAvailable return 2 in both cases.
                    noahNWInterface.DNSAddresses = GetAddresses(netWorkInterface.GetIPProperties().DnsAddresses);
                    noahNWInterface.isDNSEnabled = netWorkInterface.GetIPProperties().IsDnsEnabled;
                    noahNWInterface.GateAdresses = GetGateWayAddresses(netWorkInterface.GetIPProperties().GatewayAddresses);                    
                    noahNWInterface.GetPhysicalAddress = GetPhysicalAddr(netWorkInterface.GetPhysicalAddress());
                    // Receives null when the adapter has no IPv4 address, replacing the
                    // empty-string default of Ipaddress.
                    noahNWInterface.Ipaddress = GetUnicastAddress(netWorkInterface.GetIPProperties().UnicastAddresses, ref subNetMask);
                    noahNWInterface.SubnetMask = subNetMask;
                    // The same machine name is stamped on every entry. DNSSuffix is never assigned
                    // here and keeps its empty default.
                    noahNWInterface.MachineName = Environment.MachineName;
                    retArray[i] = noahNWInterface;
                    i++;
                }
            }
            catch (Exception exception)
            {
                Log.log.ErrorFormat("Exception: {0}", exception.Message);
            }
            return retArray;
        }

        #endregion public methods

        #region private methods

        private string GetUnicastAddress(UnicastIPAddressInformationCollection unicastIpAddressInformationCollection,
                                         ref string subNetMask)
        {
            string ipaddress = null;
            // The mask is reset before scanning because the caller passes the same variable for
            // every adapter; without the reset, an adapter lacking an IPv4 mask would inherit the
            // previous adapter's mask.
            subNetMask = string.Empty;
            if (unicastIpAddressInformationCollection != null)
            {
                foreach (UnicastIPAddressInformation uipInformation in unicastIpAddressInformationCollection)
                {
                    if (uipInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipaddress = uipInformation.Address.ToString();
                        if (uipInformation.IPv4Mask != null)
                        {
                            subNetMask = uipInformation.IPv4Mask.ToString();
                        }
                    }
                }
            }
            return ipaddress;
        }

        /// <summary>
        /// PhysicalAddress.ToString renders the bytes as uppercase hex with no separators, so bytes
        /// 00 1A 2B 3C 4D 5E give "001A2B3C4D5E".
        /// </summary>
        private string GetPhysicalAddr(PhysicalAddress physicalAddress)
        {
            return physicalAddress.ToString();
        }

        /// <summary>
        /// Copies each gateway address into a string array in enumeration order. It returns null
        /// only when the collection is null, and an empty array when the collection has no entries.
        /// </summary>
        private string[] GetGateWayAddresses(GatewayIPAddressInformationCollection ipAddressInformationCollection)
        {
            string[] retArray = null;
            if (ipAddressInformationCollection != null)
            {
                int i = 0;
                retArray = new string[ipAddressInformationCollection.Count];
                foreach (GatewayIPAddressInformation gatewayAddressInformation in ipAddressInformationCollection)
                {
                    retArray[i] = gatewayAddressInformation.Address.ToString();
                    i++;
                }
            }
            return retArray;
        }

        /// <summary>
        /// Does the same conversion as GetGateWayAddresses, but over a plain IPAddress collection
        /// used for DNS servers. IPv6 entries keep their textual form, which IPAddress.TryParse in
        /// IsDnsAvailable accepts again.
        /// </summary>
        private string[] GetAddresses(IPAddressCollection ipAddressCollection)
        {
            string[] retArray = null;
            if (ipAddressCollection != null)
            {
                int i = 0;
                retArray = new string[ipAddressCollection.Count];
                foreach (IPAddress address in ipAddressCollection)
                {
                    retArray[i] = address.ToString();
                    i++;
                }
            }
            return retArray;
        }

        /// <summary>
        /// Maps each enum value to the display text stored in
        /// NoahNetworkInterface.NetworkInterfaceType and printed by GetInfoString. Any value
        /// without its own case falls to the default text, so a caller cannot tell one unlisted
        /// type from another.
        /// </summary>
        private string GetNetworkInterfaceType(NetworkInterfaceType networkInterfaceType)
        {
            string networkType = string.Empty;
            switch (networkInterfaceType)
            {
                case NetworkInterfaceType.AsymmetricDsl:
                    networkType = "ADSL";
                    break;

                case NetworkInterfaceType.Atm:
                    networkType = "Asynchonous transmit mode";
                    break;

                case NetworkInterfaceType.BasicIsdn:
                    networkType = "Basic ISDN";
                    break;

                case NetworkInterfaceType.Ethernet:
                    networkType = "Ethernet connection";
                    break;

                case NetworkInterfaceType.Ethernet3Megabit:
                    networkType = "Ethernet 3 magabit/sec connection";
                    break;

                case NetworkInterfaceType.FastEthernetFx:
                    networkType = "Fast ethernet over optical connection";
                    break;

                case NetworkInterfaceType.FastEthernetT:
                    networkType = "Fast ethernet over twisted pair";
                    break;

                case NetworkInterfaceType.Fddi:
                    networkType = "Fiber distributed data interface";
                    break;

                case NetworkInterfaceType.GenericModem:
                    networkType = "The network interface uses generic modem";
                    break;

                case NetworkInterfaceType.GigabitEthernet:
                    networkType = "The network interface uses a gigabit ethernet connection";
                    break;

                case NetworkInterfaceType.HighPerformanceSerialBus:
                    networkType = "High performance serial bus";
                    break;

                case NetworkInterfaceType.IPOverAtm:
                    networkType =
                        "The network interface uses IP connection in combination with asyncronous transfer mode (ATM)";
                    break;

                case NetworkInterfaceType.Isdn:
                    networkType = "ISDN";
                    break;

                case NetworkInterfaceType.Loopback:
                    networkType = "Loopback - no traffic is sent over the wire";
                    break;

                case NetworkInterfaceType.MultiRateSymmetricDsl:
                    networkType = "Multi digital subscription line";
                    break;

                case NetworkInterfaceType.Ppp:
                    networkType = "Point to point protocol";
                    break;

                case NetworkInterfaceType.PrimaryIsdn:
                    networkType = "Primary ISDN";
                    break;

                case NetworkInterfaceType.RateAdaptDsl:
                    networkType = "Rate adaptive DSL";
                    break;

                case NetworkInterfaceType.Slip:
                    networkType = "The network interface uses a serial line internet protocol";
                    break;

                case NetworkInterfaceType.SymmetricDsl:
                    networkType = "Symmetric DSL";
                    break;

                case NetworkInterfaceType.TokenRing:
                    networkType = "Token ring";
                    break;

                case NetworkInterfaceType.Tunnel:
                    networkType = "The Network interface uses a tunnel";
                    break;

                case NetworkInterfaceType.Unknown:
                    networkType = "Network interface type is unknown";
                    break;

                case NetworkInterfaceType.VeryHighSpeedDsl:
                    networkType = "Very High speed DSL";
                    break;

                case NetworkInterfaceType.Wireless80211:
                    networkType = "Wireless 80211";
                    break;

                default:
                    networkType = "Network interface type is undefined";
                    break;
            }
            return networkType;
        }

        /// <summary>
        /// Follows the same pattern for OperationalStatus: the returned sentences are what
        /// consumers see and match against, and an unlisted value yields the default text.
        /// </summary>
        private string GetOperationalStatus(OperationalStatus operationalStatus)
        {
            string opStatus = string.Empty;
            switch (operationalStatus)
            {
                case OperationalStatus.Dormant:
                    opStatus = "The network interface is not in a condition to transmit data pakets, it is waiting for an external event";
                    break;

                case OperationalStatus.Down:
                    opStatus = "The network interface is unable to transmit data packets";
                    break;

                case OperationalStatus.LowerLayerDown:
                    opStatus =
                        "The network interface is unable to transmit data packets because it runs on one or more other interfaces, and at least one of these lower layers are down";
                    break;

                case OperationalStatus.NotPresent:
                    opStatus =
                        "The network interface is unable to transmit data pakets because of a missing component, typpically a hardware component";
                    break;

                case OperationalStatus.Testing:
                    opStatus = "The network interface is running a test";
                    break;

                case OperationalStatus.Unknown:
                    opStatus = "The network interface status is unknown";
                    break;

                case OperationalStatus.Up:
                    opStatus = "The network interface is up; it can transmit data packets";
                    break;

                default:
                    opStatus = "Operational status is undefined";
                    break;
            }
            return opStatus;
        }

        #endregion private methods

        #region Network URL validation methods

        /// <summary>
        /// Used to check whether the dns server for a NetworkInterface is available or not
        /// </summary>
        /// <param name="noahNetworkInterface"></param>
        /// <returns></returns>
        public int IsDnsAvailable(NoahNetworkInterface noahNetworkInterface)
        {
            // Result codes: 2 when there is nothing to ping (a null or empty array, or no entry
            // that parses as an IP address); otherwise 0 or 1 from the last address that was
            // pinged.
            int returnValue = 2; //DNS not available
            try
            {

                // A null noahNetworkInterface throws NullReferenceException here, which the
                // filtered catch below does not handle.
                if (noahNetworkInterface.DNSAddresses == null)
                { return returnValue; }
                // Each pinged address overwrites returnValue, so only the last one counts. If
                // address A answers and then B times out, the result is 1; if B times out and then
                // A answers, the result is 0.
                foreach (string dnsAddress in noahNetworkInterface.DNSAddresses)
                {
                    // A new Ping is created per address, and entries that fail to parse are
                    // skipped silently. Send is synchronous, so total time grows with the number
                    // of DNS entries.
                    Ping netpingSender = new Ping();
                    IPAddress ipAddress;
                    //Fetch the IP address only
                    if (IPAddress.TryParse(dnsAddress, out ipAddress))
                    {
                        // Any reply status other than Success, such as TimedOut, counts as
                        // unreachable.
                        if (netpingSender.Send(ipAddress).Status == IPStatus.Success)
                        {
                            returnValue = 0; //DNS available
                        }
                        else
                        {
                            returnValue = 1; //DNS not available                            
                        }
                    }
                }
            }
            catch (Exception pingException) when (pingException is PingException || pingException is SocketException)
            {
                if (Log.log.IsDebugEnabled)
                {
                    Log.log.DebugFormat("pingException: {0}", pingException.Message);
                }
                // A failed ping (a PingException, under Mono a SocketException for a host it cannot
                // reach) on any address stops the loop and reports failure even if earlier
                // addresses answered.
                return 1; //DNS not available
            }
            return returnValue;
        }





        /// <summary>
        /// Uses the same 0/1/2 scheme as IsDnsAvailable over the gateway list, with the last pinged
        /// gateway deciding the result.
        /// </summary>
        public int IsGatewaysAvailable(NoahNetworkInterface noahNetworkInterface)
        {
            int returnValue = 2; //Gateways not available
            try
            {

                if (noahNetworkInterface.GateAdresses == null)
                { return returnValue; }
                foreach (string gatewayAddress in noahNetworkInterface.GateAdresses)
                {

                    IPAddress ipCheck;
                    IPAddress.TryParse("0.0.0.0", out ipCheck);
                    Ping netpingSender = new Ping();
                    IPAddress ipAddress;
                    //Fetch the IP address only
                    if (IPAddress.TryParse(gatewayAddress, out ipAddress))
                    {
                        if (ipAddress.Equals(ipCheck))
                            continue;

                        if (netpingSender.Send(ipAddress).Status == IPStatus.Success)
                        {
                            returnValue = 0; //Gateway available
                        }
                        else
                        {
                            returnValue = 1; //Gateway not available                            
                        }
                    }
                }
            }
            catch (Exception pingException) when (pingException is PingException || pingException is SocketException)
            {
                if (Log.log.IsDebugEnabled)
                {
                    Log.log.DebugFormat("pingException: {0}", pingException.Message);
                }
                // A thrown ping failure on any gateway ends the loop at once with 1, discarding
                // earlier successes.
                return 1; //GatewayPings failed
            }
            return returnValue;
        }


        /// <summary>
        /// Whether the server of the machine settings is connectable on the port of the configured
        /// communication type (CommPort over TCP, CommConnectPort for web connect); false for the cloud.
        /// </summary>
        public bool isNoahConfiguredPortsOpen()
        {
            // The settings object is disposed when the method returns from any branch of the
            // switch.
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                ms.Load();
                MachineSetting m = ms.MachineSettingValues;
                switch (m.CommType)
                {
                    case MachineSetting.SERVERCOMMTYPE.DIRECTTCP:
                        // Host resolution failures and other non-socket exceptions inside
                        // IsNoahServerAvailble are not caught there, so they propagate out of this
                        // method too.
                        return IsNoahServerAvailble(m.CommServer, m.CommPort);
                    case MachineSetting.SERVERCOMMTYPE.WEBCONNECT:
                        return IsNoahServerAvailble(m.CommServer, m.CommConnectPort);
                    default:
                        return false;
                }
            }
        }
        
        /// <summary>
        /// A TCP connect to the first resolved address of the host on portNumber.
        /// </summary>
        public bool IsNoahServerAvailble(string NoahServerHost, int portNumber)  //Is socket connectable
        {
            // Starts as false, so every caught socket failure, whatever its error code, returns
            // false.
            bool isInformationSocketPortOpen = false;


            int informationSocketPort = portNumber;

            // Takes the first resolved address; the socket below uses that address's family.
            // Resolution failure throws out of this method, because it sits before the
            // try.
            IPAddress serverIpAddres = Dns.GetHostAddresses(NoahServerHost)[0];


            try
            {
                Socket testSocket = new Socket(serverIpAddres.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // Connect has no explicit timeout here; it blocks until the connection succeeds or
                // the operating system gives up.
                testSocket.Connect(serverIpAddres, informationSocketPort);
                if (testSocket.Connected)
                {
                    isInformationSocketPortOpen = true;
                }
                testSocket.Close();
            }
            catch (SocketException socketException)
            {
                if (socketException.ErrorCode == 10061) //Socket not available
                {
                    isInformationSocketPortOpen = false;
                }
            }
            return isInformationSocketPortOpen;
        }


        /// <summary>
        /// Hands off to BusinessAPI.CheckServerAvailabilityNoInitCall with the fixed arguments 8200
        /// and 2500 instead of a raw socket test, and turns any exception into false. The outcome
        /// is logged at info level, but exceptions are logged only at debug level. With debug
        /// logging off, a failure therefore looks the same as an unavailable server.
        /// </summary>
        public bool IsNoahServerConnectable(string noahServer)
        {
            try
            {

                bool isConnectable = BusinessAPI.CheckServerAvailabilityNoInitCall(noahServer, 8200, 2500);
                if (Log.log.IsInfoEnabled)
                { Log.log.InfoFormat("IsNoahServerConnectable: Availability of server '{0} is '{1}'", noahServer, isConnectable); }
                return isConnectable;
            }
            catch (Exception exception)
            {
                if (Log.log.IsDebugEnabled)
                {
                    Log.log.DebugFormat("Exception: {0}", exception.Message);
                }
                return false;
            }

        }

        #endregion Network URL validation methods        
    }
}
