/*
 * Serializable row object describing one connected client PC; GetConnectedClients fills one per
 * client and adds it to the ClientsConnected list.
 */
using System;

namespace NoahServerAdministration
{
    [Serializable]
    class ConnectedClientPc
    {
        public ConnectedClientPc()
        {
            
        }

        public string ComputerName { get; set; }
        public string IpAddress { get; set; }
        public int  ProcessId { get; set; }
        public string ActivePatient { get; set; } = string.Empty;
        private string _ProcessName = string.Empty;
    }
}
