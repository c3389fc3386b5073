/*
 * Holds one adapter's snapshot as plain get/set properties and formats it into text lines.
 * NetworkTest.GetNetworkInfoforClient fills every property except DNSSuffix. IsDnsAvailable and
 * IsGatewaysAvailable read DNSAddresses and GateAdresses back, and GetInfoString turns the current
 * values into a fixed 13-element array for display.
 */
using log4net;
using System;
using Log = log4net.l;

namespace NoahNetworkVerification
{
    public class NoahNetworkInterface
    {
        //Description of the Network adapter
        private string _Description = string.Empty;
        //Id of the Network adapter
        private string _NetWorkId = string.Empty;
        //whether the adapter is a receive only type
        private bool _ReceiveOnly;
        //Name of the NetWork adapter
        private string _Name = string.Empty;
        //Speed of the network interface
        private long _Speed;
        //Whether Network adapter supports Multi cast or not
        private bool _SupportsMultiCast;
        //Operational status of the clientNetwork adapter (connecting to the server or not)
        private string _OperationalStatus = string.Empty;
        //Network interface type
        private string _NetworkInterfaceType = string.Empty;
        //Physical (MAC) address of the Network adapter
        private string _GetPhysicalAddress = string.Empty;      
        //DNS Addresses
        private string[] _DNSAddresses;
        //Whether the DNS Addresses are enabled or not
        private bool _isDNSEnabled;
        //DNS Suffix
        private string _DNSSuffix = string.Empty;        
        //Gateway addreses
        private string[] _GateAdresses;
        //MachineName where this object is being built.
        private string _MachineName = string.Empty;
        //Ipaddress
        private string _Ipaddress = string.Empty;
        //Subnet mask
        private string _SubnetMask = string.Empty;
        
        #region public Methods

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public string NetWorkId
        {
            get { return _NetWorkId; }
            set { _NetWorkId = value; }
        }

        public bool ReceiveOnly
        {
            get { return _ReceiveOnly; }
            set { _ReceiveOnly = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public long Speed
        {
            get { return _Speed; }
            set { _Speed = value; }
        }

        public bool SupportsMultiCast
        {
            get { return _SupportsMultiCast; }
            set { _SupportsMultiCast = value; }
        }

        public string OperationalStatus
        {
            get { return _OperationalStatus; }
            set { _OperationalStatus = value; }
        }

        public string NetworkInterfaceType
        {
            get { return _NetworkInterfaceType; }
            set { _NetworkInterfaceType = value; }
        }

        /// <summary>
        /// A stored string property, set from GetPhysicalAddr's output.
        /// </summary>
        public string GetPhysicalAddress
        {
            get { return _GetPhysicalAddress; }
            set { _GetPhysicalAddress = value; }
        }              

        /// <summary>
        /// Left null unless assigned. A null value and an empty array lead to different text in
        /// GetInfoString, but both make IsDnsAvailable return 2.
        /// </summary>
        public string[] DNSAddresses
        {
            get { return _DNSAddresses; }
            set { _DNSAddresses = value; }
        }

        public bool isDNSEnabled
        {
            get { return _isDNSEnabled; }
            set { _isDNSEnabled = value; }
        }

        /// <summary>
        /// GetNetworkInfoforClient never sets this, so it stays empty unless a caller assigns it.
        /// </summary>
        public string DNSSuffix
        {
            get { return _DNSSuffix; }
            set { _DNSSuffix = value; }
        }

        public string[] GateAdresses
        {
            get { return _GateAdresses; }
            set { _GateAdresses = value; }
        }

        public string MachineName
        {
            get { return _MachineName; }
            set { _MachineName = value; }
        }

        /// <summary>
        /// Can hold null after GetNetworkInfoforClient when the adapter has no IPv4 address; string
        /// concatenation in GetInfoString prints null as nothing.
        /// </summary>
        public string Ipaddress
        {
            get { return _Ipaddress; }
            set { _Ipaddress = value; }
        }

        public string SubnetMask
        {
            get { return _SubnetMask; }
            set { _SubnetMask = value; }
        }

        /// <summary>
        /// Returns 13 lines: indices 0 to 9 are fixed labels, 10 holds the DNS servers, 11 the
        /// gateways and 12 a separator. Element 0 is the only fixed line without a trailing
        /// newline. Any exception is logged at debug level and the partly filled array is returned.
        /// </summary>
        public string[] GetInfoString()
        {
            string[] retStrings = new string[13];
            string newLine = "\r\n";
            try
            {

                retStrings[0] = "Network interface name: " + Name;
                retStrings[1] = "Network interface desc: " + Description + newLine;
                // Here += on a fresh null element acts as plain assignment, since C# concatenation
                // treats null as empty.
                retStrings[2] += "Network interface type: " + NetworkInterfaceType + newLine;
                retStrings[3] += "Is DNS enabled: " + isDNSEnabled.ToString() + newLine;
                retStrings[4] += "DNS Suffix: " + DNSSuffix + newLine;             
                retStrings[5] += "Ip address: " + Ipaddress + newLine;
                retStrings[6] += "Subnet mask: " + SubnetMask + newLine;
                retStrings[7] += "Mac address: " + GetPhysicalAddress + newLine;
                retStrings[8] += "Operational status: " + OperationalStatus + newLine;
                retStrings[9] += "Speed: " + Speed.ToString() + newLine;

                if (DNSAddresses != null)
                {
                    foreach (string dnsAddress in DNSAddresses)
                    {
                        retStrings[10] += " DNS address: " + dnsAddress;
                    }
                }
                else
                {
                    // A null list gives an empty string, but an empty non-null list leaves element
                    // 10 null because neither this branch nor the loop runs.
                    retStrings[10] = string.Empty;
                }

               
                if (GateAdresses != null)
                {
                    foreach (string gateWay in GateAdresses)
                    {
                        // Each gateway ends in its own newline, so two gateways produce two lines
                        // inside element 11.
                        retStrings[11] += "Gate ways: " + gateWay + newLine;
                    }
                }
                else
                {
                    // Element 11 has the same null-versus-empty behaviour as element 10.
                    retStrings[11] = string.Empty;
                }                
                retStrings[12] += "----------------------------------------------------------------------" + newLine;
            }
            catch (Exception exception)
            {
                if (Log.log.IsDebugEnabled)
                {
                    Log.log.DebugFormat("Exception: {0}", exception.Message);
                }
            }
            return retStrings;
        }

        #endregion public Methods
    }
}
