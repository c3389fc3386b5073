using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace NoahDownLoader
{
    public class TwoWaysServerTerminal
    {
        /// <summary>
        /// Registers a TCP channel at port and publishes remoteObject there as remoteObjectUri.
        /// </summary>
        public static void StartListening(int port, string tcpChannelName, System.MarshalByRefObject remoteObject, string remoteObjectUri)
        {
            ChannelServices.RegisterChannel(CreateTcpChannel(port, tcpChannelName), false);
            RemotingServices.Marshal(remoteObject, remoteObjectUri);
        }

        private static TcpChannel CreateTcpChannel(int port, string tcpChannelName)
        {
            IDictionary props = new Hashtable();
            props["name"] = tcpChannelName;
            props["priority"] = "1";
            props["port"] = port;
            BinaryServerFormatterSinkProvider binaryServerFormatter = new BinaryServerFormatterSinkProvider();
            binaryServerFormatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            return new TcpChannel(props, null, binaryServerFormatter);
        }
    }
}
