/*
 * Holds shared Remoting definitions: an empty by-reference class plus channel-name and object-URI
 * constants.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace RemotingTwoWay.App.Globals
{
    /// <summary>
    /// Remote callers of this MarshalByRefObject get a proxy, not a serialized copy.
    /// </summary>
    public class ClientEventsWrapper : MarshalByRefObject
    {

    }

    public class Constants
    {
        public const string RemotingChannelName = "remoting-tcp";
        public const string remoteableObjectUri = "NoahDownloadServer";
    }
}
