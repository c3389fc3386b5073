using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceProcess;
using CoreUtil;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahLib;
using NoahServerCore;
using NoahServerLib;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientService;
using Privevex.Noah.NoahSettings;
using DatabaseBlobs = NoahDataObjects.DatabaseBlobs;
using Patient = NoahDataObjects.Patient;

namespace SharedTests
{
    /// <summary>
    /// The server (062) in this domain, started behind its licence gate over a database plug-in of the
    /// test's own, on loopback; the client service (044 hosting 041) in a second domain, started as
    /// the service manager starts it. Settings live in a temp folder. (Linked into the test projects
    /// that need it.)
    /// </summary>
    public sealed class ServerAndClientService : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "NoahClientService.Tests." + Guid.NewGuid().ToString("N"));
        public readonly ServerManager Server;
        public readonly ServiceSide Service;
        public static ManufacturerSetup[] PutSetups;
        private readonly ServerManagerConnector connector;
        private readonly AppDomain domain;

        public ServerAndClientService()
        {
            Directory.CreateDirectory(Dir);
            int tcpPort = FreePort();
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Dir);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServerSettings.Instance.BroadcastPort = FreePort();
            var properties = (Dictionary<string, string>)typeof(NoahConfiguration).GetField("properties", Private).GetValue(NoahConfiguration.Instance());
            properties["License_Filename"] = Path.Combine(Dir, "License.lic");
            string cfg = Path.Combine(Dir, "RemotingSettings.cfg");
            File.WriteAllText(cfg, "<configuration><system.runtime.remoting><application><channels><channel ref=\"tcp\" port=\"" + tcpPort +
                "\" bindTo=\"127.0.0.1\" /></channels></application></system.runtime.remoting></configuration>");
            typeof(ServerPrefs).GetMethod("LoadRemotingSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { cfg });

            // The server as its licence handler leaves it when a licence is accepted: the licence
            // itself is refused, and the handler is then run as for an accepted one.
            Server = (ServerManager)typeof(ServerManager).GetConstructor(Private, null, Type.EmptyTypes, null).Invoke(null);
            typeof(ServerManager).GetMethod("licenseManager_LicenseFileLoaded", Private).Invoke(Server, new object[] { true, NOAHErrorLib.NOAHErrorType.NoError });
            typeof(ServerManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Server);
            var dataManager = new NoahDataManager();
            typeof(NoahDataManager).GetField("_noahDatabase", Private).SetValue(dataManager, new FakeDatabase(typeof(INoah4Database)).GetTransparentProxy());
            typeof(NoahDataManager).GetField("_unboundactionDatabase", Private).SetValue(dataManager, new FakeDatabase(typeof(INoah4UnBoundActionDatabase)).GetTransparentProxy());
            typeof(ServerManager).GetField("noahDataManager", Private).SetValue(Server, dataManager);
            connector = new ServerManagerConnector();

            UseSettingsIn(Dir);
            // The client service's folder, which has no BusinessAPI.
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ApplicationBase = Directory.CreateDirectory(Path.Combine(Dir, "ClientService")).FullName;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => Path.GetFileName(f) != "Privevex.Noah.BusinessAPI.dll"))
                File.Copy(file, Path.Combine(setup.ApplicationBase, Path.GetFileName(file)));
            domain = AppDomain.CreateDomain("NoahClientService", null, setup);
            Service = (ServiceSide)domain.CreateInstanceAndUnwrap(typeof(ServiceSide).Assembly.FullName, typeof(ServiceSide).FullName);
            Service.Start(Dir, tcpPort);
        }

        /// <summary>
        /// The machine and user settings of the domain (the server named: this machine's loopback).
        /// </summary>
        public static void UseSettingsIn(string dir)
        {
            SettingsXML.MachineSettingsFile = Path.Combine(dir, "MachineSettings.xml");
            SettingsXML.UserSettingsFile = Path.Combine(dir, "UserSettings.xml");
        }

        public void Dispose()
        {
            Service.Stop();
            AppDomain.Unload(domain);
            connector.Dispose();
            ServerManager.Cleanup();
            Directory.Delete(Dir, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A database plug-in: version 4.16, a patient for any id (patient 8 with session 81 and its
        /// action 810), a patient put stored as put, action 300 stored (its action calls recorded),
        /// unbound action 40 with its data; it keeps the manufacturer setups put.
        /// </summary>
        internal class FakeDatabase : RealProxy
        {
            public static string ActionCalls = "";

            public FakeDatabase(Type type) : base(type) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                if (call.MethodName == "GetDatabaseVersion")
                    result = new DatabaseVersion { MajorVersion = 4, MinorVersion = 16 };
                else if (call.MethodName == "GetDatabaseBlobs")
                    result = new DatabaseBlobs();
                else if (call.MethodName == "GetPatient" && call.Args[0] is int)
                    result = new Patient((int)call.Args[0], "Anna", null, "Berg");
                else if (call.MethodName == "PutPatient")
                    result = call.Args[0];
                else if (call.MethodName == "PutAction")
                {
                    var action = (NoahDataObjects.Action)call.Args[0];
                    ActionCalls += "PutAction(" + action.name + "," + ((byte[])call.Args[1]).Length + "," + action.opcode + "/" + action.dataFmtStd + ");";
                    action.actionId = 300;
                }
                else if (call.MethodName == "ArchiveAction")
                    ActionCalls += "ArchiveAction(" + call.Args[0] + ");";
                else if (call.MethodName == "GetSessions" && (int)call.Args[0] == 8)
                    result = new[] { new NoahDataObjects.Session { Id = 81, PatientId = 8 } };
                else if (call.MethodName == "GetActions" && call.ArgCount == 2 && (int)call.Args[0] == 81)
                    result = new[] { new NoahDataObjects.Action { actionId = 810, sessionId = 81, opcode = 621, dataFmtStd = 500 } };
                else if (call.MethodName == "GetArchivedActions")
                    result = new[] { new NoahDataObjects.Action { actionId = 299, name = "Audiogram" } };
                else if (call.MethodName == "GetUnBoundActionIDs")
                    result = new[] { 40 };
                else if (call.MethodName == "GetUnBoundActions")
                    result = new[] { new NoahDataObjects.UnBoundAction { ID = 40, Description = "Measured", DataTypeCode = 3, DataFmtStd = 200, UserInitials = "AL" } };
                else if (call.MethodName == "PutManufacturerSetup")
                    PutSetups = (ManufacturerSetup[])call.Args[0];
                object[] outs = (object[])call.Args.Clone();
                if (call.MethodName == "GetUnBoundActionData")
                    outs[1] = new byte[] { 1, 2 };
                return new ReturnMessage(result, outs, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }

    /// <summary>
    /// The client service's domain: its settings name the server, and the service is started and
    /// stopped, suspended and resumed the way the service manager does it.
    /// </summary>
    public class ServiceSide : MarshalByRefObject
    {
        private NCService service;

        public void Start(string dir, int serverPort)
        {
            ServerAndClientService.UseSettingsIn(dir);
            using (var ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                ms.Load();
                ms.MachineSettingValues.CommServer = "127.0.0.1";
                ms.MachineSettingValues.CommPort = serverPort;
                ms.Save();
            }
            service = new NCService();
            Invoke("OnStart", new object[] { new string[0] });
        }

        public void Stop()
        {
            Invoke("OnStop", new object[0]);
        }

        public void Power(PowerBroadcastStatus status)
        {
            Invoke("OnPowerEvent", new object[] { status });
        }

        private void Invoke(string method, object[] args)
        {
            typeof(NCService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, args);
        }
    }
}
