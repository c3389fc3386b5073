using System;
using System.Diagnostics;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;
using static Privevex.Noah.ClientIF.Common;
using static log4net.l;

namespace NoahNetworkTool
{
    public partial class NetworkTest
    {
        /// <summary>
        /// Milliseconds the ping and the TCP connect may take.
        /// </summary>
        private const int WaitTime = 2500;

        /// <summary>
        /// /ping: the server accepts a TCP connection on its port; when it does not, a ping tells an
        /// unreachable host (PingFailure) from a closed port (TCPOpenFailure). Server and port not given
        /// come from the machine settings. Needs no NOAH client service.
        /// </summary>
        public ExitCode ConnectionTest(string ServerName, int? Port, bool Quiet)
        {
            this.Quiet = Quiet;
            NCConnect = new NoahClientConnect();
            int port = SetServer(ServerName, Port);

            if (NCConnect.CheckServerAvailabilityNoConnectCall(serverName, port, WaitTime))
                return Report(ExitCode.Ok, "NOAH server {0}:{1} reachable", serverName, port);
            if (!new PingHost().ping(serverName, WaitTime))
                return Report(ExitCode.PingFailure, "{0} does not answer a ping", serverName);
            return Report(ExitCode.TCPOpenFailure, "TCP connection to {0}:{1} failed", serverName, port);
        }

        /// <summary>
        /// The connection test, then a connection through the NOAH client service to the server, timed.
        /// npr is the reason the caller gave (/rsN), logged with the result.
        /// </summary>
        public ExitCode PerformTest(NetPerfReason? npr, string ServerName, int? Port, bool Quiet)
        {
            log.InfoFormat("Network test, reason: {0}", npr.HasValue ? npr.ToString() : "none");
            ExitCode ec = ConnectionTest(ServerName, Port, Quiet);
            if (ec != ExitCode.Ok)
                return ec;

            try
            {
                Frequency = Stopwatch.Frequency;
                TimeStamp = Stopwatch.GetTimestamp();
                NoahClient = NCConnect.Connect(null, ServerName, Port, NoahAppType.USER5, null, null, null, 0, out InstanceID);
                bool connected = NoahClient.IsServerConnected(InstanceID);
                TimeInSeconds = (double)(Stopwatch.GetTimestamp() - TimeStamp) / Frequency;
                if (!connected)
                    return Report(ExitCode.NoConnection, "The NOAH client is not connected to {0}", serverName);
                return Report(ExitCode.Ok, "Connected to the NOAH server {0} through the NOAH client in {1:0.000} s", serverName, TimeInSeconds);
            }
            catch (Exception e)
            {
                return Report(ExitCode.NoConnection, "No connection to the NOAH server {0} through the NOAH client: {1}", serverName, e.Message);
            }
            finally
            {
                if (NoahClient != null)
                    NCConnect.Disconnect(InstanceID);
                NoahClient = null;
            }
        }

        /// <summary>
        /// Sets serverName and returns the port: the ones given, else the machine settings' server and
        /// the port of its communication type.
        /// </summary>
        private int SetServer(string ServerName, int? Port)
        {
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                ms.Load();
                serverName = ServerName ?? ms.MachineSettingValues.CommServer;
                return Port ?? (ms.MachineSettingValues.CommType == MachineSetting.SERVERCOMMTYPE.WEBCONNECT ? ms.MachineSettingValues.CommConnectPort : ms.MachineSettingValues.CommPort);
            }
        }

        private ExitCode Report(ExitCode ec, string Format, params object[] Args)
        {
            string s = String.Format(Format, Args);
            if (!Quiet) Console.WriteLine(s);
            if (ec == ExitCode.Ok)
                log.Info(s);
            else
                log.ErrorFormat("{0}: {1}", ec, s);
            return ec;
        }
    }
}
