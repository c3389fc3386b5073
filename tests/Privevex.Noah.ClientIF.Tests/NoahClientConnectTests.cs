using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;
using Xunit;

namespace Privevex.Noah.ClientIF.Tests
{
    /// <summary>
    /// The settings reads and probes NoahClientConnect makes without the NOAH client service, on settings
    /// files in a temp folder.
    /// </summary>
    public class NoahClientConnectTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ClientIFTests" + Guid.NewGuid().ToString("N"));

        public NoahClientConnectTests()
        {
            Directory.CreateDirectory(_dir);
            SettingsXML.MachineSettingsFile = Path.Combine(_dir, "MachineSettings.xml");
            SettingsXML.UserSettingsFile = Path.Combine(_dir, "UserSettings.xml");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        void WriteMachineSettings(string commType, int port)
        {
            File.WriteAllText(SettingsXML.MachineSettingsFile,
                "<NoahSettings><Communication><CommServer>noahsrv</CommServer><AddressIP>127.0.0.1</AddressIP>" +
                "<CommType>" + commType + "</CommType><CommPort>8300</CommPort><CommConnectPort>8301</CommConnectPort>" +
                "<SignalRCommPort>" + port + "</SignalRCommPort><CommDLL>Shim.dll</CommDLL></Communication></NoahSettings>");
        }

        static T OnOtherThread<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            Thread t = new Thread(() => { try { result = f(); } catch (Exception e) { error = e; } });
            t.Start();
            t.Join();
            if (error != null)
                throw error;
            return result;
        }

        [Fact]
        public void ClientDataComesFromTheUserAndMachineSettings()
        {
            WriteMachineSettings("DIRECTTCP", 8302);
            File.WriteAllText(SettingsXML.UserSettingsFile,
                "<NoahSettings><User><UserId>3</UserId><UserName>Ann Lee</UserName><PatId>17</PatId><PatName>Bo Berg</PatName></User></NoahSettings>");

            int userId, patientId, acpv;
            string userName, patientName, serverName;
            bool? modulesCanSetPatient;
            new NoahClientConnect().GetNoahClientDataNoConnectCall(out userId, out userName, out patientId, out patientName, out serverName, false, out modulesCanSetPatient, out acpv);

            Assert.Equal(3, userId);
            Assert.Equal("Ann Lee", userName);
            Assert.Equal(17, patientId);
            Assert.Equal("Bo Berg", patientName);
            Assert.Equal("noahsrv", serverName);
            Assert.Equal(1, acpv);
            Assert.Null(modulesCanSetPatient);
        }

        [Fact]
        public void ServerTypeFollowsTheCommTypeAndTheProbeFindsAListener()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            bool connected;
            try
            {
                WriteMachineSettings("WEBCONNECT", port);
                Assert.Equal(NoahServerType.EnterpriseServer, new NoahClientConnect().GetNoahServerTypeNoConnectCall(out connected));
                Assert.True(connected);
            }
            finally
            {
                listener.Stop();
            }

            WriteMachineSettings("DIRECTTCP", port);
            Assert.Equal(NoahServerType.Noah4, OnOtherThread(() => new NoahClientConnect().GetNoahServerTypeNoConnectCall(out connected)));
            Assert.False(connected);
        }

        [Fact]
        public void CommInfoIsReadAndTheCallLockIsFreedForTheNextThread()
        {
            WriteMachineSettings("WEBCONNECT", 8302);
            string dll;
            int port, signalRPort, retry;
            new NoahClientConnect().GetServerCommInfoNoConnectCall(out dll, out port, out signalRPort, out retry);
            Assert.Equal("Shim.dll", dll);
            Assert.Equal(8301, port);
            Assert.Equal(8302, signalRPort);

            // The first call's thread must not keep the machine-wide call lock.
            Assert.Equal(8301, OnOtherThread(() => { new NoahClientConnect().GetServerCommInfoNoConnectCall(out dll, out port, out signalRPort, out retry); return port; }));
        }

        [Fact]
        public void ServerSettingIsSavedOnlyWithTheRightValueType()
        {
            WriteMachineSettings("DIRECTTCP", 8302);
            NoahClientConnect cc = new NoahClientConnect();
            cc.SetServerSettingNoConnectCall("CommPort", 9100);
            Assert.Throws<ArgumentException>(() => cc.SetServerSettingNoConnectCall("CommPort", "9200"));
            Assert.Throws<ArgumentException>(() => cc.SetServerSettingNoConnectCall("NoSuchKey", 1));

            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                ms.Load();
                Assert.Equal(9100, ms.MachineSettingValues.CommPort);
                Assert.Equal("noahsrv", ms.MachineSettingValues.CommServer);
            }
        }

        [Fact]
        public void ConsoleActionRequestIsRetrievedOnce()
        {
            NoahClientConnect cc = new NoahClientConnect();
            cc.NoahConsoleActionRequestNoConnectCall(NoahConsoleAction.UserAdmin, NoahConsoleActionIcon.Information, "Open user administration", 30);

            NoahConsoleAction action;
            NoahConsoleActionIcon icon;
            string text;
            int timeout;
            bool more;
            cc.NoahConsoleActionRetrieveNoConnectCall(out action, out icon, out text, out timeout, out more);
            Assert.Equal(NoahConsoleAction.UserAdmin, action);
            Assert.Equal(NoahConsoleActionIcon.Information, icon);
            Assert.Equal("Open user administration", text);
            Assert.Equal(30, timeout);
            Assert.False(more);

            cc.NoahConsoleActionRetrieveNoConnectCall(out action, out icon, out text, out timeout, out more);
            Assert.Equal(NoahConsoleAction.None, action);
        }

        [Fact]
        public void ConnectFailsCleanlyWithoutTheClientServiceAndFreesTheCallLock()
        {
            int instanceId;
            Assert.Throws<System.Runtime.Remoting.RemotingException>(() => new NoahClientConnect().Connect(null, NoahAppType.USER5, out instanceId));

            WriteMachineSettings("DIRECTTCP", 8302);
            string dll;
            int port, signalRPort, retry;
            OnOtherThread(() => { new NoahClientConnect().GetServerCommInfoNoConnectCall(out dll, out port, out signalRPort, out retry); return port; });
        }
    }
}
