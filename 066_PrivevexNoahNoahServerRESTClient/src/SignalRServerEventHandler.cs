using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using NoahServerProxy;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Core;
using Newtonsoft.Json;
using System.IO;
using Privevex.Noah.NoahServerRESTClient.Helpers;
using Privevex.Noah.NoahServerRESTModel;
using System.Reflection;
using NoahServerLib;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// All SignalR event handling is done in this class.
    /// </summary>
    class SignalRServerEventHandler : IDisposable
    {
        #region Private fields
        private HubConnection hubConnection;
        private IHubProxy eventHubProxy;
        private IDisposable sendEventHandler;
        private SignalRHTTPClient httpClient;
        private IServerEvents serverEventHandler;
        private string serverName;
        private int port;
        private Guid connectionGuid;
        private RESTClientShim shim;
        private bool disposing;
        private bool disposed;
        private readonly long MaxLogFileLength;
        #endregion

        #region Ctor/Dtor

        /// <summary>
        /// Create the SignalR event handler
        /// </summary>
        /// <param name="serverEventHandler">Server event handler callback object</param>
        /// <param name="serverName">Server name to connect to via URL</param>
        /// <param name="signalRTCPPort">SignalR's TCP port</param>
        /// <param name="connectionGuid">Connection Guid used to connect to SignalR</param>
        /// <param name="shim">A reference to the REST client shim class</param>
        public SignalRServerEventHandler(
            IServerEvents serverEventHandler,
            string serverName,
            int signalRTCPPort,
            Guid connectionGuid,
            RESTClientShim shim)
        {
            this.serverEventHandler = serverEventHandler;
            this.serverName = serverName;
            this.port = signalRTCPPort;
            this.connectionGuid = connectionGuid;
            this.shim = shim;

            MaxLogFileLength = 1024 * 1024;

            // See note in TLSCertificate.cs for the reasoning behind how we're routing the pinned public key
            // SSL/TLS algorithm for overriding HTTPS validation via the SignalR/HTTP client library
            httpClient = new SignalRHTTPClient(TLSCertificate.PinPublicKey);

            // Connect to SignalR event hub
            ConnectEventHub();
        }

        /// <summary>
        /// Setup SignalR library logging to a file
        /// </summary>
        void SetupLogging(HubConnection hubConnection)
        {
            // Get the executing directory of our library and create a Logs subdirectory or
            // setup the subdirectory if already existing.
            FileLogger fileLogger =
                new FileLogger(
                    typeof(SignalRServerEventHandler).Assembly.Location,
                    "Logs\\NoahWebClientSignalRLog.txt");
            fileLogger.StartLogging(true);

            // Get the root directory path from the file logger
            string fileLoggerPath = fileLogger.GetCurrentLogFilePath();
            string rootDirectory = Path.GetDirectoryName(fileLoggerPath);

            // Use the root path of the logger the above code gave us, and create a new file logger
            // that logs to a different file using Log4Net.
            Logger loggerRoot = ((Hierarchy)LogManager.GetRepository()).Root;

            string l4nFilename =
                Path.Combine(rootDirectory, "NoahWebClientSignalRLogL4N.txt");
            FileAppender fileAppender = new FileAppender();
            fileAppender.File = l4nFilename;
            fileAppender.LockingModel = new FileAppender.MinimalLock();
            fileAppender.AppendToFile = true;
            fileAppender.Layout = new PatternLayout("%date [%-5level] - %message%newline");
            Level level = loggerRoot.Level;
            fileAppender.Threshold = level;
            fileAppender.ActivateOptions();

            loggerRoot.AddAppender(fileAppender);
            loggerRoot.Repository.Configured = true;
        }

        /// <summary>
        /// Connect to eventhub
        /// </summary>
        void ConnectEventHub()
        {
            hubConnection = new HubConnection("https://" + serverName + ":" + port);

            hubConnection.Reconnecting += Reconnecting;
            hubConnection.Reconnected += Reconnected;
            hubConnection.Closed += LostConnection;

            if (!disposed)
            {
                hubConnection.TransportConnectTimeout = TimeSpan.FromSeconds(10);
                hubConnection.ConnectionSlow += () => WriteMessage("Connection slow");

                eventHubProxy = hubConnection.CreateHubProxy("BroadcastEventHub");
                sendEventHandler = eventHubProxy.On<string>("send", (string jsonMessage) => ProcessMessage(jsonMessage));

                if (hubConnection != null)
                    hubConnection.Start(httpClient).Wait();
            }
        }

        /// <summary>
        /// Event handler to deal with SignalR
        /// </summary>
        void Reconnecting()
        {
        }

        /// <summary>
        /// Event handler to deal with SignalR
        /// </summary>
        void Reconnected() {}

        /// <summary>
        /// Event handler to deal with SignalR
        /// </summary>
        void LostConnection()
        {
            Console.WriteLine("LostConnection to the server");

            if (!disposing)
                if (hubConnection != null)
                    ReconnectEventHub();
        }

        /// <summary>
        /// Reconnect the event hub after a failure
        /// </summary>
        void ReconnectEventHub()
        {
            if (hubConnection != null)
            {
                sendEventHandler.Dispose();
                hubConnection.Dispose();
            }
            ConnectEventHub();
            SendConnectionGuid();
        }

        /// <summary>
        /// Send the connection guid as it is required for server communication with SignalR
        /// </summary>
        public void SendConnectionGuid()
        {
            if (!disposed)
            {
                string message = connectionGuid.ToString();
                if (eventHubProxy != null)
                    eventHubProxy.Invoke<string>(ServerEvent.connectionGuid.ToString(), message).Wait();
            }
        }

        /// <summary>
        /// Event handler to deal with SignalR
        /// </summary>
        /// <param name="jsonMessage">The JSON message sent by the server (in form of a string)</param>
        void ProcessMessage(string jsonMessage)
        {
            if (disposed)
                return;

            // Interpret the JSON into an object
            Dictionary<string, object> obj = 
            JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonMessage);
            if (obj.ContainsKey("eventName"))
            {
                string eventName = Convert.ToString(obj["eventName"]);
                object eventParam2 = obj.ContainsKey("eventParam2") ? Convert.ToString(obj["eventParam2"]) : null;

                if (Enum.TryParse(eventName, true, out ServerEvent serverEventName))
                {
                    switch (serverEventName)
                    {
                        case ServerEvent.serviceCanStop:
                            // Ask the client whether it is ok to stop the service (for graceful termination)
                            Console.WriteLine("Server is asking whether we can shut down the service?");
                            serverEventHandler.ServiceCanStop();
                            break;
                        case ServerEvent.analysisProgress:
                            Console.WriteLine("Analysis progress");
                            break;
                        case ServerEvent.maxAnalysisProgress:
                            Console.WriteLine("Max analysis progress");
                            break;
                        case ServerEvent.serviceIsStopping:
                            Console.WriteLine("Server is stopping");
                            break;
                        case ServerEvent.switchingToTCP:
                            Console.WriteLine("Server is switching to TCP");
                            break;
                        case ServerEvent.stopServiceRequested:
                            Console.WriteLine("Server is requesting that we stop services");
                            break;
                        case ServerEvent.stationCountersOrStatisticsChanged:
                            Console.WriteLine("Timespan counters or history statistics has changed");
                            // Tell the client's sender that something here has changed
                            serverEventHandler.OnEvent(serverEventName, RepeatingTracker.StationCounterChanged);
                            break;
                        case ServerEvent.noahButtonClicked:
                            Console.WriteLine("A Noah button was clicked on this or an alternate window");
                            for (int i = 0; i < (int) NoahButton.NoahButtonEnd; i++)
                            {
                                if (Enum.TryParse(eventParam2.ToString(), true, out NoahButton buttonName))
                                {
                                    if (NoahWindow.IsInNoahMode(buttonName, 0))
                                    {
                                        NoahModel noahModel = new NoahModel(buttonName.ToString(), true, true);
                                        if(obj.ContainsKey("eventParam3")) noahModel.NoahMode = Convert.ToString(obj["eventParam3"]);
                                        if (NoahWindow.IsModeSendToServer(buttonName))
                                        {
                                            serverEventHandler.ConfigData(ModelType.NoahModel, noahModel);
                                            Console.WriteLine("Sending " + ModelType.NoahModel + " " + noahModel.NoahMode + " " + noahModel.ButtonName + " to the server");
                                        }
                                        else
                                        {
                                            serverEventHandler.OnEvent(serverEventName, buttonName);
                                        }
                                    }
                                }
                            }
                            break;
                        case ServerEvent.configSettingsChanged:
                            Console.WriteLine("Config changed");
                            serverEventHandler.OnEvent(serverEventName, eventParam2);
                            break;
                        case ServerEvent.controlInfoChanged:
                            Console.WriteLine("Control Info changed");
                            ControlInfo controlInfo = new ControlInfo();
                            if(eventParam2 != null)
                            {
                                Match m = (Match) ByteArrayToObject(Convert.FromBase64String((string) eventParam2));
                                MatchValueData matchValueData = (MatchValueData)ByteArrayToObject(m.MatchValueDataByte);
                                controlInfo.SetMatchValueData(ref matchValueData);
                                serverEventHandler.ControlInfoMatchChanged(ref controlInfo);
                            }
                            break;
                        case ServerEvent.mtreeChanged:
                            Console.WriteLine("Received message about MTree but doing nothing about it"); 
                            break;
                        case ServerEvent.mtreeDeleteChanged:
                            string msgDeleteChanged = "";
                            if(eventParam2 != null)
                            {
                                msgDeleteChanged = Convert.ToString(eventParam2);
                            }
                            Console.WriteLine("Received message about MTree Delete");
                            serverEventHandler.ConfigData(ModelType.MTreeDeleteChanged, msgDeleteChanged);
                            break;
                        case ServerEvent.mtreeLocked:
                            string messageLocked = "";
                            if(eventParam2 != null)
                            {
                                messageLocked = Convert.ToString(eventParam2);
                            }
                            serverEventHandler.ShowWarning(messageLocked, MessageType.ServerLocked);
                            break;
                        case ServerEvent.mtreeUnlocked:
                            Console.WriteLine("Server's mtree is unlocked!!!!");
                            serverEventHandler.ShowWarning("Server's mtree is unlocked!!!!", MessageType.ServerUnlocked);
                            break;

                        case ServerEvent.connectSucceed:
                            Console.WriteLine("Connect Succeed");
                            serverEventHandler.OnEvent(ServerEvent.connectSucceed, eventParam2);
                            break;

                        default:
                            Console.WriteLine("Unrecognized event:" + eventName);
                            break;
                    }
                }
                else
                {
                    Console.WriteLine("Server sent event for unhandled eventName:{0}, ignoring", eventName);
                }
            }
            else
            {
                Console.WriteLine("Warning: Unsupported SignalR message received, it was not handled. " +
                    "The SignalR message:{0}", jsonMessage);
            }
        }

        /// <summary>
        /// Turn byte array into object
        /// </summary>
        object ByteArrayToObject(byte[] arrBytes)
        {
            return ObjectSerializer.StringToObject(Convert.ToBase64String(arrBytes));
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposing">Whether disposal is due to user request</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                this.disposing = true;

                if (hubConnection != null)
                {
                    hubConnection.Dispose();
                    hubConnection = null;
                }

                disposed = true;
            }
        }

        void WriteMessage(string message)
        {
            Console.WriteLine(message);
        }
        #endregion
    }
}
