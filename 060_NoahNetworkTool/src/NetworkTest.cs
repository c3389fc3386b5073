/*
 * Holds state shared by the network test's methods: the NOAH client connection and instance ID,
 * timing values, the server name and the quiet flag.
 */
using Privevex.Noah.ClientIF;

namespace NoahNetworkTool
{
    public partial class NetworkTest
    {
        private int InstanceID = 20130;
        private long TimeStamp;
        private long Frequency;
        private NoahClientConnect NCConnect;
        private INoahClient NoahClient = null;
        private IClientCore icc = null;
        double TimeInSeconds = 0;

        private string serverName = null;
        private bool Quiet = false;
        
        private void ShowError(bool ShowBallonnTip, string ResID)
        {
        }
    }
}
