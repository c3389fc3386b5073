using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;
using Privevex.Noah.RemoteHost.OwinSelfHost;
using SharedTests;

namespace RemoteHost.Tests
{
    /// <summary>
    /// The remote host as its console starts it, in an AppDomain of its own whose settings bind
    /// both hosts to free loopback ports (its Noah settings in a temp folder). Its BusinessAPI
    /// reaches the client service over IPC, where this fixture answers: the Noah server's names for
    /// this host, its settings, the provisioning calls, a patient search (one patient of 12), and
    /// one user "anna" with the password "secret".
    /// </summary>
    public class RemoteHostFixture : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "RemoteHost.Tests." + Guid.NewGuid().ToString("N"));
        private readonly ClientServiceSide clientService = new ClientServiceSide();
        private readonly AppDomain hostDomain;
        private readonly HostSide host;
        public readonly HttpClient Auth;
        public readonly HttpClient Api;
        public static readonly System.Collections.Generic.List<int> UnregisteredApps = new System.Collections.Generic.List<int>();
        public static readonly System.Collections.Generic.List<string> RegisteredApps = new System.Collections.Generic.List<string>();
        public static readonly System.Collections.Generic.List<string> Provisioning = new System.Collections.Generic.List<string>();
        public static readonly System.Collections.Generic.List<Noah4GetPatients> PatientQueries = new System.Collections.Generic.List<Noah4GetPatients>();

        public class HostSide : MarshalByRefObject
        {
            public void Start(string settingsDir)
            {
                SettingsXML.MachineSettingsFile = Path.Combine(settingsDir, "MachineSettings.xml");
                SettingsXML.UserSettingsFile = Path.Combine(settingsDir, "UserSettings.xml");
                OwinSelfHostApp.Start();
            }

            public void Stop()
            {
                OwinSelfHostApp.Stop();
            }
        }

        private class ClientServiceSide : IpcClientService
        {
            protected override INoahClient Client()
            {
                return (INoahClient)new ClientService().GetTransparentProxy();
            }
        }

        private class ClientService : RealProxy
        {
            private static readonly Noah4User Anna = new Noah4User { ID = 7, UserName = "anna", Name = "Anna Berg", Initials = "AB" };

            public ClientService() : base(typeof(INoahClient)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object[] outs = (object[])call.Args.Clone();
                object result = null;
                switch (call.MethodName)
                {
                    case "ConnectNC": outs[11] = 3; break;
                    case "GetServerProperties": outs[1] = new NoahVersion(4, 2, 0, 1, null); break;
                    case "GetNamesForRemoteHost": result = new[] { "Clinic" }; break;
                    case "GetGlobalClientSettings": result = (string)call.Args[1] != "EditOldActionsAllowed"; break;
                    case "HIPAALogEnabled": result = true; break;
                    case "UnregisterMobileApp": UnregisteredApps.Add((int)call.Args[1]); break;
                    case "RegisterMobileApp": var app = (NoahDataObjects.MobileApp)call.Args[1]; RegisteredApps.Add(app.ModuleID + " " + app.Name); break;
                    case "AddNameToRemoteHost":
                    case "DeleteNameForRemoteHost":
                    case "ChangeEmail": Provisioning.Add(call.MethodName + " " + call.Args[1]); break;
                    case "HandleNoahDataWrapper":
                        var command = (Noah4SystemCommand)call.Args[1];
                        if (command.Command == Noah4SystemCommandEnum.GetUsers)
                        {
                            outs[1] = new[] { Anna };
                        }
                        else if (command.Command == Noah4SystemCommandEnum.GetPatients)
                        {
                            PatientQueries.Add((Noah4GetPatients)command.Data);
                            outs[1] = new[] { new Noah4Patient { ID = 3, FirstName = "Eva", LastName = "Lind" } };
                        }
                        else if (command.Command == Noah4SystemCommandEnum.GetPatientsCount)
                        {
                            outs[1] = 12;
                        }
                        else if (command.Command == Noah4SystemCommandEnum.ValidateUser)
                        {
                            var login = (Noah4ValidateUser)command.Data;
                            bool valid = login.UserName == Anna.UserName && login.PasswordClientHash == PasswordHash.CreateClientHash("secret");
                            outs[1] = new Noah4ValidateUserReply { Result = valid ? ValidateUserResult.Success : ValidateUserResult.Failure, User = valid ? Anna : null };
                        }
                        break;
                }
                return new ReturnMessage(result, outs, outs.Length, call.LogicalCallContext, call);
            }
        }

        public RemoteHostFixture()
        {
            Directory.CreateDirectory(dir);
            StartNoah();

            int authPort = FreePort(), apiPort = FreePort();
            while (apiPort == authPort)
            {
                apiPort = FreePort();
            }
            string auth = "http://127.0.0.1:" + authPort + "/", api = "http://127.0.0.1:" + apiPort + "/";
            string config = Path.Combine(dir, "RemoteHost.config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"AuthorizationServerUrl\" value=\"" + auth + "\" />" +
                "<add key=\"ApiServerUrl\" value=\"" + api + "\" /></appSettings></configuration>");
            hostDomain = AppDomain.CreateDomain("RemoteHost", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            host = (HostSide)hostDomain.CreateInstanceAndUnwrap(typeof(HostSide).Assembly.FullName, typeof(HostSide).FullName);
            host.Start(dir);

            Auth = new HttpClient { BaseAddress = new Uri(auth) };
            Api = new HttpClient { BaseAddress = new Uri(api) };
        }

        public void Dispose()
        {
            Auth.Dispose();
            Api.Dispose();
            // The host's domain is not unloaded: Mono aborts when a later remote host starts its
            // container in a new domain after one was unloaded.
            host.Stop();
            StopNoah();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Starts what the remote host connects to: here the client service's side.
        /// </summary>
        protected virtual void StartNoah()
        {
            clientService.Start();
        }

        protected virtual void StopNoah()
        {
            clientService.Stop();
        }

        protected static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
