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
using Newtonsoft.Json.Serialization;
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
        private bool started;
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
            // The constructor blocks: it connects to the hub and may wait up to the 10 second
            // transport timeout before returning.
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

            // Handlers are attached to every new connection, including ones built by
            // ReconnectEventHub, since each reconnect creates a fresh HubConnection.
            hubConnection.Reconnecting += Reconnecting;
            hubConnection.Reconnected += Reconnected;
            hubConnection.Closed += LostConnection;

            if (!disposed)
            {
                // Set before Start because the Wait below uses the same timeout.
                hubConnection.TransportConnectTimeout = TimeSpan.FromSeconds(10);
                hubConnection.ConnectionSlow += () => WriteMessage("Connection slow");

                eventHubProxy = hubConnection.CreateHubProxy("BroadcastEventHub");
                // Registered before Start so events sent right after connecting are not missed.
                // The subscription is kept so ReconnectEventHub can dispose it.
                sendEventHandler = eventHubProxy.On<string>("SendEvent", (string jsonMessage) => ProcessMessage(jsonMessage));

                // The hub gets as long as a transport to start; without one the client goes on
                // connected to the server, without its events.
                started = false;
                // started is reset first so a failed or late start leaves it false. That blocks
                // SendConnectionGuid and stops LostConnection from reconnecting.
                try
                {
                    // Wait returns false on timeout without cancelling the start. Errors from
                    // Start arrive wrapped in an AggregateException.
                    started = hubConnection.Start(httpClient).Wait(hubConnection.TransportConnectTimeout);
                    if (!started)
                        log4net.l.log.WarnFormat("The server event hub at {0} did not start in time: no server events", hubConnection.Url);
                }
                catch (AggregateException e)
                {
                    log4net.l.log.WarnFormat("No server event hub at {0} ({1}): no server events", hubConnection.Url, e.InnerException.Message);
                }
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
        /// A hub that was started and closed is connected again; one that never started is not.
        /// </summary>
        void LostConnection()
        {
            Console.WriteLine("LostConnection to the server");

            // disposing is set by Dispose before the connection is disposed, so the Closed event
            // raised then does not reconnect. A hub that never started is not retried, which ends
            // the loop when a reconnect fails.
            if (!disposing && started)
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
                // The old subscription and connection go before a new one is built, so events are
                // not handled twice.
                sendEventHandler.Dispose();
                hubConnection.Dispose();
            }
            ConnectEventHub();
            // Must follow ConnectEventHub: each new connection has to announce the guid again
            // before the server can address it.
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
                // Nothing is sent unless the hub started. Wait blocks until the server answers,
                // and a failed invoke surfaces as an AggregateException to the caller.
                if (eventHubProxy != null && started)
                    eventHubProxy.Invoke<string>("connectionGuid", message).Wait();
            }
        }

        /// <summary>
        /// Event handler to deal with SignalR
        /// </summary>
        /// <param name="jsonMessage">The JSON message sent by the server (in form of a string)</param>
        void ProcessMessage(string jsonMessage)
        {
            // Messages arriving after Dispose are dropped.
            if (disposed)
                return;

            // The server sends each event of this connection as its NotifyEventArgs; the shim's
            // event queue hands it on to the client.
            NotifyEventArgs args = JsonConvert.DeserializeObject<NotifyEventArgs>(jsonMessage, new JsonSerializerSettings { ContractResolver = new SetterResolver() });
            // DeserializeObject yields null for a JSON null literal. Such messages are only
            // written to the console, never posted.
            if (args != null)
            {
                shim.PostNotify(args);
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
                // Set before the connection is disposed so LostConnection, raised by Closed, does
                // not start a reconnect.
                this.disposing = true;

                if (hubConnection != null)
                {
                    hubConnection.Dispose();
                    hubConnection = null;
                }

                // Set last; any later call to Dispose does nothing.
                disposed = true;
            }
        }

        void WriteMessage(string message)
        {
            Console.WriteLine(message);
        }
        #endregion

        /// <summary>
        /// Sets the members an event's JSON names also where their setters are not public.
        /// </summary>
        class SetterResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                // GetSetMethod(true) also finds non-public setters. |= never makes an already
                // writable member read-only, and fields leave the flag unchanged.
                property.Writable |= (member as PropertyInfo)?.GetSetMethod(true) != null;
                return property;
            }
        }
    }
}
