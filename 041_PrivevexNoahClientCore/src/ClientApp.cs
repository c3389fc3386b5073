using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahAPI;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// The NOAH client the client service runs: Start makes the root, connects it to the server,
    /// serves the client to the applications at ipc://NoahClientServer/NoahClientURI and starts the
    /// registered client extensions; Stop undoes it.
    /// </summary>
    public class ClientApp
    {
        private static readonly List<INoahExtension> s_Extensions = new List<INoahExtension>();
        private IpcChannel m_Channel;
        private ClientRoot m_Root;

        /// <summary>
        /// Client: the client the applications reach; InstanceID: the service's own connection to it.
        /// </summary>
        public bool Start(string[] args, out INoahClient Client, out int InstanceID)
        {
            m_Root = new ClientRoot();
            Global.g_Root = m_Root;
            m_Root.ConnectServer(null, null);

            NoahClient client = new NoahClient(m_Root);
            NOAHClientIF.Server = client;
            IDictionary properties = new Hashtable();
            properties["portName"] = NoahClientConnect.ServerName;
            properties["authorizedGroup"] = ClientIF.Common.GetEveryoneSIDName();
            m_Channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(m_Channel, false);
            if (!RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Any(t => t.ObjectUri == NoahClientConnect.URI))
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(NOAHClientIF), NoahClientConnect.URI, WellKnownObjectMode.Singleton);

            Client = client;
            InstanceID = m_Root.m_CentralController.Add(new CentralController.Instance { AppType = NoahAppType.CLIENT, ModuleName = AppDomain.CurrentDomain.FriendlyName });
            foreach (string path in m_Root.Registry.ExtensionDLLs.ToList())
                StartExtension(path);
            log4net.l.log.InfoFormat("NOAH client started: {0}, server {1}", NoahClientConnect.Protocol + "://" + NoahClientConnect.ServerName + "/" + NoahClientConnect.URI, m_Root.IsConnected ? "connected" : "not connected");
            return true;
        }

        public void Stop()
        {
            lock (s_Extensions)
            {
                foreach (INoahExtension e in s_Extensions)
                {
                    try
                    {
                        e.Stop();
                    }
                    catch (Exception err)
                    {
                        log4net.l.log.ErrorFormat("Stopping client extension {0}: {1}", e.GetType().FullName, err);
                    }
                }
                s_Extensions.Clear();
            }
            if (m_Channel != null)
                ChannelServices.UnregisterChannel(m_Channel);
            m_Channel = null;
            NOAHClientIF.Server = null;
            if (m_Root != null)
                m_Root.Shutdown();
            Global.g_Root = null;
            log4net.l.log.Info("NOAH client stopped");
        }

        /// <summary>
        /// Loads a client extension DLL and starts each INoahExtension in it; a failure is logged.
        /// </summary>
        internal static void StartExtension(string Path)
        {
            try
            {
                foreach (Type t in Assembly.LoadFrom(Path).GetTypes().Where(t => typeof(INoahExtension).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
                {
                    INoahExtension e = (INoahExtension)Activator.CreateInstance(t);
                    e.Start();
                    lock (s_Extensions)
                        s_Extensions.Add(e);
                    log4net.l.log.InfoFormat("Client extension {0} started", t.FullName);
                }
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("Client extension {0} not started: {1}", Path, e);
            }
        }
    }
}
