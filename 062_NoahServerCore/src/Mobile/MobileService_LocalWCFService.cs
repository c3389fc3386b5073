/*
 * Runs a separate mobile-service executable inside this server process. LocalMobileServicesManager
 * creates one child AppDomain and uses a Proxy inside it to load the executable by path. It then
 * calls static methods by name on the type named by MobileServiceClientName.remotehostclass.
 * Stopping invokes the stop method and unloads the domain. MobileServicesLocalHost reads the
 * configured service URL on a background thread, logs which URL it uses and starts the manager;
 * its Stop stops the manager and shuts down an opened ServiceHost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NoahServerApp;
using System.Reflection;
using NoahServerPublic;
using CoreUtil;
using CoreUtil.Message;
using System.ServiceModel.Configuration;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using NoahServerPublic.Model;

namespace NoahServerCore.Mobile
{
    [Serializable]
    public class LocalMobileServicesManager
    {
        private AppDomain childDomain;
        private readonly string assemblyName;
        private readonly string ConfigFilePath;

        public LocalMobileServicesManager() : base()
        {
            this.assemblyName = MobileServiceClientName.noahservermobileservice.Value() + ".exe"; // "NoahServerMobileService.exe"
            this.ConfigFilePath = Path.Combine(Environment.CurrentDirectory, this.assemblyName + ".config");
        }

        /// <summary>
        /// Creates the child domain lazily and reuses it until DoStop unloads it. It always returns
        /// true.
        /// </summary>
        private bool VerifyChildDomain()
        {
            if (this.childDomain == null)
            {
                this.childDomain = AppDomain.CreateDomain("MobileServices_" + Path.GetFileNameWithoutExtension(this.assemblyName));
            }

            return true;
        }

        public void Start()
        {
            this.DoStart();
        }

        public void Stop()
        {
            this.DoStop();
        }

        /// <summary>
        /// AssignConfigFile is invoked before LoadAndInvoke, and both run as static methods of the
        /// remote host type in the child domain.
        /// </summary>
        private void DoStart()
        {
            this.VerifyChildDomain();

            // The Proxy is created inside childDomain, so the LoadFile call in GetAssembly runs in
            // that domain.
            Proxy proxy = (Proxy)this.childDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, typeof(Proxy).FullName);

            Assembly assembly = proxy.GetAssembly(Path.Combine(Environment.CurrentDirectory, this.assemblyName));

            this.LoadAndInvoke("AssignConfigFile");
            this.LoadAndInvoke("LoadAndInvoke");
        }

        /// <summary>
        /// Has no effect when no domain exists, so Stop before Start or a second Stop does nothing.
        /// The stop method is invoked while the domain still exists. Clearing the field afterwards
        /// lets the next Start build a new domain.
        /// </summary>
        private void DoStop()
        {
            if (this.childDomain != null)
            {
                this.LoadAndInvoke(MobileServiceClientName.stop.Value());
                AppDomain.Unload(this.childDomain);
                this.childDomain = null;
            }
        }

        /// <summary>
        /// Each call creates a new Proxy in the child domain and loads the executable by path. It
        /// then finds member as a public method of the remote host type; GetType throws if that
        /// type is missing. The method is invoked with a null target and no arguments, so it must
        /// be static and parameterless. Any failure, including a method that is not found, is only
        /// logged at INFO.
        /// </summary>
        private void LoadAndInvoke(string member)
        {
            try
            {
                string assemblyPath = Path.Combine(Environment.CurrentDirectory, this.assemblyName);

                Proxy proxy = (Proxy)this.childDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, typeof(Proxy).FullName);

                Assembly assembly = proxy.GetAssembly(assemblyPath);

                Type remoteHostType = assembly.GetType(MobileServiceClientName.remotehostclass.Value(), true);

                MethodInfo method = remoteHostType.GetMethod(member);

                method.Invoke(null, null);
            }
            catch (Exception ex)
            {
                Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Cannot invoke " + member + " (LoadAndInvoke)", ex));
            }
        }
    }



    public class MobileServicesLocalHost
    {
        readonly LocalMobileServicesManager appManager;
        readonly ServiceHost serviceHost;

        public MobileServicesLocalHost()
        {
            this.appManager = new LocalMobileServicesManager();
        }


        /// <summary>
        /// Accepts only URLs that do not contain the service file name and that split on '/' into
        /// exactly five parts. A URL with a scheme, a host and two path segments splits into the
        /// scheme, an empty part, the host and the two segments. That gives addr as the host and
        /// endpoint as the two segments joined by the platform's directory separator. The built-in
        /// localhost default splits into only three parts and returns false.
        /// </summary>
        static bool SplitURL(string url, out string addr, out string endpoint)
        {
            if (url == null || url.Contains(MobileServiceClientName.NoahServerMobileServiceSvc.Value()) == true)
            {
                addr = null;
                endpoint = null;
                return false;
            }

            string[] urlParts = url.Split('/');
            if (urlParts.Length != 5)
            {
                addr = null;
                endpoint = null;
                return false;
            }

            addr = urlParts[2];
            endpoint = string.Format("{0}{1}{2}", urlParts[3], Path.DirectorySeparatorChar, urlParts[4]);
            return true;
        }

        /// <summary>
        /// Reads the mobile-service configuration through a Manager. It returns the configuration
        /// only when MobileServicesHostConfiguration.Value is true, and null otherwise. The
        /// configuration is closed in both cases.
        /// </summary>
        static IBindingConfigurationElement EnumerateAllConfiguredBindings()
        {
            IBindingConfigurationElement result = null;

            MobileServiceConfig.Manager retrieveConfigState = new MobileServiceConfig.Manager();
            retrieveConfigState.embeddedMobileServices = MobileServicesHostConfiguration.Value;
            retrieveConfigState.ReadConfigData();

            if (MobileServicesHostConfiguration.Value == true)
            {
                result = retrieveConfigState.GetMobileServicesConfig() as IBindingConfigurationElement;
            }

            retrieveConfigState.CloseConfiguration();

            return result;
        }

        /// <summary>
        /// All the work happens on a new thread, so Start returns at once. The StartMobileServices
        /// setting is checked inside that thread.
        /// </summary>
        public void Start()
        {
            Thread thrd = new Thread(() =>
            {
                if (CoreUtil.ServerSettings.Instance.StartMobileServices == false)
                    return;

                Program.trace("MobileServer.Starting");

                string userconfig = null;

                var mobileconfig = EnumerateAllConfiguredBindings() as MobileConfiguration;

                string mobileconfigServiceHostUrl = null;
                if (mobileconfig != null)
                {
                    mobileconfigServiceHostUrl = mobileconfig.ServiceHostUrl;
                }

                // Falls back to the built-in default when there is no configuration or no
                // ServiceHostUrl.
                if (mobileconfigServiceHostUrl != null)
                {
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, " INFO: Using responsive configuration " + mobileconfigServiceHostUrl));
                    userconfig = mobileconfigServiceHostUrl;
                }
                else
                {
                    Program.trace(new TraceMsg(TraceLevel.ERROR, 0, " INFO: Using intrinsic configuration " + MobileServiceClientName.httpsLocalhost.Value())); // "https://localhost"
                    userconfig = MobileServiceClientName.httpsLocalhost.Value();
                }

                string address = null;
                string endpoint = null;

                // Parse https://<domain>/<endpoint><port>/<address> into [addr], [endpt]
                bool functional = SplitURL(userconfig, out address, out endpoint);

                // The service host is opened only when the URL split succeeded and a host object
                // exists. The manager below is started either way.
                if (functional == true && this.serviceHost != null)
                {
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Starting & Connecting to embedded mobile server instance..."));
                    this.serviceHost.Open();
                }

                this.appManager.Start();


                Program.trace("MobileServer.Started");
            });
            thrd.Start();
        }

        /// <summary>
        /// Runs on the caller's thread. The child-domain manager is stopped first. An opened host
        /// then has its channel dispatchers copied into a list, and each one is aborted from that
        /// list before Close.
        /// </summary>
        public void Stop()
        {
            Program.trace("MobileServer.Stopping");
            this.appManager.Stop();

            if (this.serviceHost != null)
            {
                if (this.serviceHost.State == CommunicationState.Opened)
                {
                    ChannelDispatcherCollection channels = this.serviceHost.ChannelDispatchers;
                    List<ChannelDispatcherBase> channelList = new List<ChannelDispatcherBase>();

                    foreach (ChannelDispatcherBase channel in channels)
                    {
                        channelList.Add(channel);
                    }

                    foreach (ChannelDispatcherBase channel in channelList)
                    {
                        Program.trace("Closing channel receiver...");
                        channel.Abort();
                    }

                    this.serviceHost.Close();
                }
            }

            Program.trace("MobileServer.Stopped");
        }
    }
}
