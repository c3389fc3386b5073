/*
 * Exposes the server proxy, server-manager and patient-lock interfaces over a REST connection.
 * Nearly every data method builds a resource path from a Resources constant and its arguments,
 * calls a RESTClient helper to get, put, post or delete, and maps REST model objects to and from
 * the local data objects with AutoMapper. Connect creates the client, the notification thread, the
 * ping timer and the token refresh timer, and the data methods rely on the client it creates.
 * Server notifications reach PostNotify, wait in a locked queue, and a background thread hands
 * them to the event sink. Pings, client errors and Disconnect all change the connection state in
 * one volatile field.
 */
using Privevex.Noah.NoahServerRESTApi;
using Privevex.Noah.NoahServerRESTClient.Helpers;
using Privevex.Noah.NoahServerRESTModel.Authentication;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using log4net;
using Microsoft.AspNet.SignalR.Client;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahGlobalObjects;
using interop.NoahErrorDef;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using NoahServerLib;
using NoahServerProxy;
using AutoMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RESTModel = Privevex.Noah.NoahServerRESTModel;
using Action = NoahDataObjects.Action;
using DataType = NoahGlobalObjects.DataType;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// A single object serves as the proxy, the server manager and the lock manager, because
    /// GetNoahServerManager and GetLockPatientManager both return this. Dispose only stops the ping
    /// timer and the notify thread and has no finalizer.
    /// </summary>
    internal class RESTClientShim : INoahServerProxy, INoahServer, ILockPatient, IDisposable
    {
        // fields
        private int serverPort;

        private int _SleepTimeBetweenInitializedChecks = 200;
        private int _RetryCountInitializedChecks = 150;

        private int SleepTimeBetweenInitializedChecks
        {
            get { return _SleepTimeBetweenInitializedChecks; }
            set { _SleepTimeBetweenInitializedChecks = value; }
        }

        private int RetryCountInitializedChecks
        {
            get { return _RetryCountInitializedChecks; }
            set { _RetryCountInitializedChecks = value; }
        }

        /// <summary>
        /// Milliseconds. Connect sets it to 30,000 and uses it as the ping interval when the
        /// restCommCheck setting is missing.
        /// </summary>
        private int PingTime;
        /// <summary>
        /// Copied from client.BaseAddress once the client connects, and exposed as ServerLocation.
        /// </summary>
        private string serverUrl;

        /// <summary>
        /// Reads of this property give null whatever was assigned, because the setter keeps
        /// nothing.
        /// </summary>
        public object NoahCallContext
        {
            get { return null; }
            set
            {
                // auth info is embedded in the header.
            }
        }

        // HttpClient is intended to be instantiated once per application, rather than per-use
        static HttpClient defaultHttpClient = null;
        /// <summary>
        /// Null until Connect succeeds. Connect puts it back to null when the server connect
        /// throws, so a later Connect call goes through the full setup again instead of skipping
        /// it.
        /// </summary>
        RESTClient client;

        /// <summary>
        /// Sent with each login in ValidateLogin and used as the device id in LogOffOnThisDevice.
        /// Each Connect call overwrites it, even one that skips setup.
        /// </summary>
        private Guid connectionGuid;

        /// <summary>
        /// EventThread drains eventQueue. exitEventThread is a manual-reset event, so once set it
        /// stays set and stops the thread for good. postEvent is auto-reset, so each Set releases
        /// one wait. NotifyLockObject guards every enqueue and dequeue.
        /// </summary>
        private Thread m_NotifyEventThread;
        private ManualResetEvent exitEventThread;
        private AutoResetEvent postEvent;
        private Object NotifyLockObject;
        private Queue<NotifyEventArgs> eventQueue;

        /// <summary>
        /// When null, queued notifications are dequeued and dropped, and ping checks switch the
        /// ping timer off.
        /// </summary>
        private IServerEvents m_eventSink;
        /// <summary>
        /// Created disabled in Connect. Only EnablePingTimer starts it, and after that
        /// pingTimer_Elapsed turns it off and on around each check.
        /// </summary>
        private System.Timers.Timer pingTimer;

        /// <summary>
        /// Called with the ping duration in milliseconds and whether the server answered.
        /// </summary>
        private NetPerfDel NetPerfCallback;
        /// <summary>
        /// Milliseconds above which a ping counts as slow. A value of 0 turns the slowness check
        /// off.
        /// </summary>
        private int NetPerfThreshold;
        /// <summary>
        /// Counts slow pings. The state moves to NetPerfNotice when the count reaches 6.
        /// </summary>
        private int ThresholdErrors;
        /// <summary>
        /// Created in Connect, so Disconnect, which locks on it, needs a prior Connect.
        /// </summary>
        private Object ConnectionStateLock;
        /// <summary>
        /// Volatile, so ServerConnection and the connectionState getter see the latest write
        /// without taking ConnectionStateLock.
        /// </summary>
        private volatile ConnectionStateType m_connectionState;
        /// <summary>
        /// Created only when Connect is given a nonzero SignalR port, and disposed on the thread
        /// pool by Disconnect.
        /// </summary>
        private SignalRServerEventHandler signalREventHandler;
        /// <summary>
        /// Fires every GetTokenRefreshMinutes minutes from Connect onward. Only Disconnect turns it
        /// off.
        /// </summary>
        private System.Timers.Timer tokenRefreshTimer;

        /// <summary>
        /// Delegates to the full overload with a freshly built ConnectParams. Whether a SignalR
        /// event handler is created then depends on the SignalRTCPPort value a new ConnectParams
        /// holds.
        /// </summary>
        public void Connect(string ServerName, int servertcpport, IServerEvents eventSink,
                            bool enableUserLimit, NetPerfDel NetPerf, int NetPerfThreshold, Guid connectionGUID, string clientVersion)
        {
            this.Connect(ServerName, servertcpport, eventSink,
                         enableUserLimit, NetPerf, NetPerfThreshold, connectionGUID, clientVersion, new ConnectParams());
        }

        /// <summary>
        /// Only the first successful call does any setup. Once client is set, later calls change
        /// connectionGuid and register the mappings again, then leave the existing client, timers,
        /// thread and sink as they are.
        /// </summary>
        public void Connect(string ServerName, int servertcpport, IServerEvents eventSink,
            bool enableUserLimit, NetPerfDel NetPerf, int NetPerfThreshold, Guid connectionGUID, string clientVersion, ConnectParams connectParams)
        {
            // Turn TSL 1.2 on (started in VS2012)
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            connectionGuid = connectionGUID;
            // Runs before any Mapper.Map call made by the data methods below, which all depend on
            // these mappings.
            AutoMapperConfig.RegisterMappings();
            // Only the first Connect of an instance sets up its client, timers and notify thread.
            if (client == null)
            {
                // Passes handleException as the client's error callback, so failures inside
                // RESTClient calls can move the connection state to WCFDisconnected.
                client = new RESTClient(ServerName, servertcpport, ex => this.handleException(ex));
                try
                {
                    // Sends the connection GUID, the user-limit flag and the client version. Every
                    // field below is set only after this call returns, so a throw here leaves the
                    // instance as though Connect had never run.
                    client.Connect(connectionGUID, enableUserLimit, clientVersion);
                }
                catch (Exception)
                {
                    // Putting client back to null makes the `client == null` check pass on the
                    // next Connect, which then builds a new client.
                    client = null;
                    throw;
                }
                // 1000 ms * 30 = 30,000 ms, the ping interval used when the setting is absent.
                this.PingTime = 1000 * 30;
                this.serverUrl = client.BaseAddress;
                this.serverPort = servertcpport;
                this.m_eventSink = eventSink;
                // The queue is created before the notify thread starts, so EventThread never sees
                // a null queue.
                this.eventQueue = new Queue<NotifyEventArgs>();
                this.NetPerfCallback = NetPerf;
                this.NetPerfThreshold = NetPerfThreshold;
                this.ThresholdErrors = 0;
                this.ConnectionStateLock = new Object();
                // The field is set directly here rather than under ConnectionStateLock, because no
                // timer or thread that could read it has started yet.
                this.m_connectionState = ConnectionStateType.Connected;

                // initialize the data notification thread
                this.exitEventThread = new ManualResetEvent(false);
                // Auto-reset, so posts made while the thread is busy leave the event set only
                // once. The thread still sees every item because each wake drains the whole queue.
                this.postEvent = new AutoResetEvent(false);
                this.NotifyLockObject = new Object();
                this.m_NotifyEventThread = new Thread(new ThreadStart(EventThread));
                // Marked as a background thread so it does not keep the process alive if
                // Disconnect or Dispose is never called.
                this.m_NotifyEventThread.IsBackground = true;
                this.m_NotifyEventThread.Name = "RESTClient Datachanged";
                this.m_NotifyEventThread.Start();

                // setup the ping timer used for connection states (will run if needed by IEventSink);
                // it checks each ping time, as the server lets a connection go after three unused ones
                int commCheck = Program.NoahConfig.AppSettings.Settings["restCommCheck"] == null ? this.PingTime : Math.Max(int.Parse(Program.NoahConfig.AppSettings.Settings["restCommCheck"].Value) * 1000, 500);
                // restCommCheck is read in seconds and converted to milliseconds, with a floor of
                // 500 ms. For example, "10" gives 10,000 ms and "0" gives Math.Max(0, 500) = 500
                // ms. When the setting is missing, PingTime gives 30,000 ms.
                this.pingTimer = new System.Timers.Timer(commCheck);
                this.pingTimer.Elapsed += pingTimer_Elapsed;
                // Left off here. Pinging starts only when EnablePingTimer(true) is called.
                this.pingTimer.Enabled = false;

                // Token refresh timer, refreshes the current JWT token before it expires.
                tokenRefreshTimer = new System.Timers.Timer(1000 * 60 * client.GetTokenRefreshMinutes());
                tokenRefreshTimer.Elapsed += TokenRefreshTimerElapsed;
                tokenRefreshTimer.Enabled = true;


                // server events come through the server's SignalR hub, where a port is given for it
                if (connectParams.SignalRTCPPort != 0)
                {
                    // Receives the event sink, the server name, the SignalR port, the connection
                    // GUID and this shim itself.
                    signalREventHandler = new SignalRServerEventHandler(eventSink, ServerName, connectParams.SignalRTCPPort, connectionGUID, this);
                    // Sent straight after the handler is created, so the hub can tie this SignalR
                    // connection to the GUID that client.Connect sent over REST.
                    signalREventHandler.SendConnectionGuid();
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread each period, in parallel with any data call made on other
        /// threads.
        /// </summary>
        private void TokenRefreshTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {
            client.RefreshToken();
            return;
        }

        /// <summary>
        /// Called from outside this class to queue a notification for the event sink. Posts made
        /// after Disconnect, RTMHandlerDisconnect or Dispose have signaled exitEventThread are
        /// dropped.
        /// </summary>
        internal void PostNotify(NotifyEventArgs args)
        {
            // WaitOne(0) checks the state without blocking; exitEventThread stays set once signaled.
            if (exitEventThread.WaitOne(0))
            {
                return;
            }
            lock (NotifyLockObject)
            {
                {
                    // Enqueue and Set happen together under the same lock that EventThread
                    // dequeues under, so an item is never queued without postEvent being signaled
                    // after it.
                    eventQueue.Enqueue(args);
                    postEvent.Set();
                }
            }
        }

        /// <summary>
        /// Body of the background notify thread. It sleeps until a post arrives, drains the queue
        /// into the event sink one item at a time, and returns once exitEventThread is set.
        /// </summary>
        private void EventThread()
        {
            // The order matters: when both handles are signaled, WaitHandle.WaitAny returns the
            // lowest index, so a pending exit wins over pending posts.
            WaitHandle[] waitHandles = new WaitHandle[] { exitEventThread, postEvent };

            while (true)
            {
                NotifyEventArgs NoahNotifyArgs = null;
                // Wait on events
                int eventRaised = WaitHandle.WaitAny(waitHandles);
                // eventRaised == WaitHandle.WaitTimeout = 258 (http://msdn.microsoft.com/en-us/library/ewkh3hbe.aspx). or Timeout.Infinite = -1
                // eventRaised == 0 : exitEventThread is signaled
                // eventRaised == 1 : postEvent is signaled
                if (eventRaised == 0) // exitEventThread is signaled
                {
                    // Returns without draining, so items still queued when exit is signaled are
                    // never delivered.
                    return;
                }

                {
                    // Drains until the queue is empty or exit is signaled. An item posted just
                    // after the Count check has already set postEvent again, so the next WaitAny
                    // wakes for it.
                    do
                    {
                        lock (NotifyLockObject)
                        {
                            // Dequeues under the lock but calls Notify outside it, so a slow sink
                            // does not block PostNotify callers.
                            NoahNotifyArgs = eventQueue.Count > 0 ? eventQueue.Dequeue() : null;
                        }
                        // `continue` in a do-while jumps to the loop condition. With no sink, each
                        // item is dequeued and dropped.
                        if (NoahNotifyArgs == null || m_eventSink == null)
                        {
                            continue;
                        }
                        try
                        {
                            // Calls the sink on this thread, one notification at a time and in
                            // posting order.
                            m_eventSink.Notify(NoahNotifyArgs);
                        }
                        catch (Exception e)
                        {
                            // An exception from the sink is logged only, and the loop goes on with
                            // the next item.
                            if (Program.Logging)
                                Program.LogWriteLine("Error in Client Notify Event Handling " + e.Message + " " + e.StackTrace);
                        }
                    } while (!exitEventThread.WaitOne(0) && eventQueue.Count > 0);
                }
            }
        }

        /// <summary>
        /// Turns null or DBNull into "" and anything else into its ToString() value. For example, 5
        /// gives "5".
        /// </summary>
        private string ObjectIsnull(object o)
        {
            string result = "";

            if (o == null || o is DBNull)
            {
                return result;
            }
            else
            {
                return o.ToString();
            }
        }

        /// <summary>
        /// Checks whether the server still answers for this connection and moves the connection
        /// state between Connected, WCFDisconnected and NetPerfNotice; the client hears of the checks
        /// through the NetPerf callback. Without an event sink it turns the ping timer off and does
        /// nothing else.
        /// </summary>
        private void pingTestConnection()
        {
            if (m_eventSink == null)
            {
                pingTimer.Enabled = false;
                return;
            }
            // check if we can ping the server for a connection
            bool available = false;
            // Measures how long the connectivity check takes. That duration is what the NetPerf
            // threshold is compared against.
            DateTime start = DateTime.Now;
            TimeSpan duration = TimeSpan.Zero;
            try
            {
                // test the communications path (using ws path)
                Program.LogWriteLine("Start of pinging Test Connection");
                // Availability comes from whether the client's SignalR connection is up, not from
                // a REST request.
                available = client.SignalRClientConnected();
                duration = DateTime.Now - start;
            }
            catch (Exception e)
            {
                if (Program.Logging)
                    Program.LogWriteLine("Error in ping Test Connection: " + e.Message);
                available = false;
                duration = DateTime.Now - start;
                // A throwing check is reported to the callback as unavailable, with the time spent
                // before the throw.
                if (NetPerfCallback != null)
                {
                    NetPerfCallback((int)duration.TotalMilliseconds, available);
                    ThresholdErrors = 0;
                }
            }

            // Only an answered check feeds the slowness count. A failed check leaves
            // ThresholdErrors as it was.
            if (available)
            {
                // if previously disconnected..we're reconnected
                lock (ConnectionStateLock)
                {
                    // Connected is set again only on recovery from WCFDisconnected.
                    if (m_connectionState == ConnectionStateType.WCFDisconnected)
                    {
                        if (Program.Logging)
                            Program.LogWriteLine("Client reestablished a connection !");

                        m_connectionState = ConnectionStateType.Connected;
                    }
                }
                // check for response delay test
                if (NetPerfCallback != null)
                {
                    // Reports every answered check, fast or slow, with its measured duration.
                    NetPerfCallback((int)duration.TotalMilliseconds, available);
                }
                // A threshold of 0 turns the slowness check off. The state turns NetPerfNotice
                // exactly when the count reaches 6 (six slow pings).
                if (NetPerfThreshold != 0 && duration.TotalMilliseconds > NetPerfThreshold)
                {
                    ThresholdErrors++;
                    // Uses == 6 rather than >= 6, so a seventh or later slow check does not set
                    // the state again.
                    if (ThresholdErrors == 6)
                    {
                        lock (ConnectionStateLock)
                        {
                            m_connectionState = ConnectionStateType.NetPerfNotice;
                        }
                    }
                }
                else
                {
                    // lost connection from the error 6 try and we can restart the errors
                    lock (ConnectionStateLock)
                    {
                        // A fast check while in NetPerfNotice clears the count and returns the
                        // state to Connected. A fast check in any other state leaves the count
                        // alone.
                        if (this.m_connectionState == ConnectionStateType.NetPerfNotice)
                        {
                            this.ThresholdErrors = 0;
                            this.m_connectionState = ConnectionStateType.Connected;
                        }
                    }
                }
            }
            else
            {
                // tell the client connection was lost
                lock (ConnectionStateLock)
                {
                    if (Program.Logging)
                        Program.LogWriteLine("Client lost the connection !");
                    // Each failed ping sets WCFDisconnected again, even when already disconnected.
                    m_connectionState = ConnectionStateType.WCFDisconnected;
                }
            }
        }

        /// <summary>
        /// The timer is switched off during the check so a slow check cannot overlap the next
        /// Elapsed event. Turning it back on restarts the countdown, so the real period is the
        /// interval plus the time the check takes.
        /// </summary>
        private void pingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            pingTimer.Enabled = false;
            {
                pingTestConnection();
            }
            pingTimer.Enabled = true;
        }

        // states:
        //   server connected.
        //   server disconnected.

        internal ConnectionStateType connectionState
        {
            // Reads and writes here take no lock. handleException uses this setter.
            get { return m_connectionState; }
            set { m_connectionState = value; }
        }

        /// <summary>
        /// A second call finds the state Disconnected and returns early, so the teardown runs once
        /// per connection.
        /// </summary>
        public void Disconnect()
        {
            lock (ConnectionStateLock)
            {
                if (m_connectionState == ConnectionStateType.Disconnected)
                {
                    // already disonnected
                    return;
                }
                else
                {
                    // Marked Disconnected before any teardown, so ServerConnection reports false
                    // at once.
                    m_connectionState = ConnectionStateType.Disconnected;
                }
            }

            // initiate a stop with the notify event thread, do not wait for exit
            exitEventThread.Set();

            // reset the ping timer.
            pingTimer.Enabled = false;
            // Stops token refreshes, because the client is about to release the connection.
            tokenRefreshTimer.Enabled = false;

            // OK, we're going to allow the possibility of Disconnect being called from the main ui thread, so....
            ThreadPool.QueueUserWorkItem(delegate
            {
                // Runs on a thread-pool thread, so its failures do not reach the caller of
                // Disconnect. The SignalR handler is disposed before the REST client tells the
                // server it is leaving.
                if (signalREventHandler != null)
                {
                    signalREventHandler.Dispose();
                }
                // let the server release the connection
                client.Disconnect();

                // dispose of the http client if any
                if (defaultHttpClient != null)
                {
                    // The field is static, so this clears the shared HttpClient for every
                    // instance. GetDefaultHttpClient builds a new one on its next call.
                    defaultHttpClient.Dispose();
                    defaultHttpClient = null;
                }
            });
        }
        /// <summary>
        /// Stops only notification delivery and pinging. The connection state, the token timer, the
        /// SignalR handler and the REST client are all left as they are.
        /// </summary>
        public void RTMHandlerDisconnect()
        {
            // initiate a stop with the notify event thread, do not wait for exit
            exitEventThread.Set();

            // reset the ping timer.
            pingTimer.Enabled = false;
        }

        public INoahServer GetNoahServerManager()
        {
            return this;
        }

        public ILockPatient GetLockPatientManager()
        {
            return this;
        }

        /// <summary>
        /// Builds a new manager around this shim on each call.
        /// </summary>
        public INoahServerSideManager GetNoahServerSideManager()
        {
            return new RESTServerSideManager(this);
        }

        /// <summary>
        /// Fixed when the first Connect succeeds. It stays null before then.
        /// </summary>
        public string ServerLocation
        {
            get { return serverUrl; }
        }

        public int ServerTCPPort
        {
            get { return serverPort; }
        }

        /// <summary>
        /// Answers true whatever parameters it is given, without asking the server.
        /// </summary>
        public bool RESTCommEnabled(RESTCommEnabledParams restCommEnabledParams)
        {
            return true;
        }

        public void Test()
        {
        }

        /// <summary>
        /// Connected until a connection check or a call finds the server gone.
        /// </summary>
        public bool ServerConnection()
        {
            // NetPerfNotice still counts as connected, because it only flags slowness.
            // WCFDisconnected and Disconnected report false.
            return m_connectionState == ConnectionStateType.Connected || m_connectionState == ConnectionStateType.NetPerfNotice;
        }

        /// <summary>
        /// Logs the server's message only. Errors the server answers with do not change the
        /// connection state.
        /// </summary>
        private void HandleNoahException(RESTModel.Infrastructure.ExceptionResponce exResp)
        {
            Program.LogWriteLine("Client Exception (Noah) :" + exResp.Message);
        }

        /// <summary>
        /// The error callback handed to RESTClient. Errors that carry a server response are logged.
        /// Any other error marks the connection WCFDisconnected, and within this class only a
        /// successful ping moves it back to Connected.
        /// </summary>
        internal void handleException(Exception exception)
        {
            RESTModel.Infrastructure.ExceptionResponce exResp;
            // The `as` cast gives null for any other exception type, and `?.` then gives null, so
            // those exceptions fall through to the recovery path.
            exResp = (exception as NoahHttpException)?.Response;
            if (exResp != null)
            {
                HandleNoahException(exResp);
                return;
            }

            try
            {
                // we could attempt here to set the client state to connected, forcing all sessions
                // to reattempt recovery from the last comm break
                Program.LogWriteLine("Client Exception (Recover) :" + exception.Message);
                this.connectionState = ConnectionStateType.WCFDisconnected;
            }
            catch (Exception)
            {
                Program.LogWriteLine("Client Exception :" + exception.Message);
                // Fallback when logging or setting the state throws: the whole connection is torn
                // down.
                this.Disconnect();
            }
        }

        /// <summary>
        /// Stops pinging and the notify thread, but does not tell the server or stop the token
        /// refresh timer. Disconnect does those.
        /// </summary>
        public void Dispose()
        {
            // note that this is NOT the IDisposble pattern because we do not plan to put this on the finalizer queue, it is here only to allow
            // cleanup of this shim when used by Disposable classes (NOAH sessions)
            this.InternalDispose(true);
        }

        private void InternalDispose(bool disposing)
        {
            if (pingTimer != null)
            {
                pingTimer.Enabled = false;
            }
            // Stop the notification event thread.
            if (m_NotifyEventThread != null)
            {
                exitEventThread.Set();
                // Blocks until EventThread returns, which happens at its next WaitAny or loop
                // check. A Notify call still running holds Dispose until it ends.
                m_NotifyEventThread.Join();
                // Cleared so a second Dispose skips the Set and Join.
                m_NotifyEventThread = null;
            }
        }

        public DateTime serverTime
        {
            get
            {
                // The value comes from the local machine, with no server call.
                return DateTime.Now;  // just return the client time
            }
        }

        /// <summary>
        /// Echoes the input locally, with no round trip.
        /// </summary>
        public byte[] NetTest(byte[] ba)
        {
            return ba;
        }

        public Guid FileOpen(string Path, FileMode Mode, FileAccess Access)
        {
            // The path, mode and access go as one tuple. The returned Guid is the handle that
            // FileRead, FileWrite and FileClose put into their paths.
            return client.GetAsync<Guid>(Resources.FileOpen, Tuple.Create(Path, Mode, Access));
        }

        public byte[] FileRead(Guid FileHandle, Int32 Count)
        {
            // For example, a handle G and a count of 4096 give the path Resources.FileRead +
            // "G/4096".
            return client.GetAsync<byte[]>(Resources.FileRead + FileHandle + "/" + Count);
        }

        public void FileWrite(Guid FileHandle, byte[] Data)
        {
            // The body is supplied through a lambda whose parameter is ignored. The same `que =>
            // value` form is used by the other PutAsync, Post and GetResponse calls below.
            client.PutAsync(Resources.FileWrite + FileHandle, que => Data);
        }

        public void FileClose(Guid FileHandle)
        {
            client.PutAsync(Resources.FileClose + FileHandle);
        }

        public void FileDelete(string Path)
        {
            client.PutAsync(Resources.FileDelete, que => Path);
        }

        public void FileCopy(string SourcePath, string DestinationPath)
        {
            client.PutAsync(Resources.FileCopy, que => Tuple.Create(SourcePath, DestinationPath));
        }

        public void FileMove(string SourcePath, string DestinationPath)
        {
            client.PutAsync(Resources.FileMove, que => Tuple.Create(SourcePath, DestinationPath));
        }

        // Restarts Services (currently only Quartz used to process )
        // restart params not currently used, just a global restart
        public void RestartMobileServices(bool INet, bool local)
        {
            RESTModel.Infrastructure.RestartMobileServicesParams restartParams = new RESTModel.Infrastructure.RestartMobileServicesParams();
            restartParams.INet = INet;
            restartParams.local = local;

            // The response callback is empty, so the server's reply is discarded.
            client.PutAsync<ArrayList>(Resources.RestartMobileServices, que => restartParams, responseWrapper => { });
        }
        public void SetMobileServicesRunningState(bool? INetStart, bool? localStart)
        {
            RESTModel.Infrastructure.SetMobileServicesRunningStateParams serviceStateParams = new RESTModel.Infrastructure.SetMobileServicesRunningStateParams();
            serviceStateParams.INetStart = INetStart;
            serviceStateParams.localStart = localStart;

            // Nullable flags are passed to the server exactly as given.
            client.PutAsync<ArrayList>(Resources.SetMobileServicesRunningState, que => serviceStateParams, responseWrapper => { });
        }
        public void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning)
        {
            // Both out values come from a single GET.
            var states = client.GetAsync<RESTModel.Responses.GetMobileServiceStatesResponse>(Resources.GetMobileServicesRunningState);
            INETRunning = states.InternetServiceRunning;
            localRunning = states.LocalServiceRunning;
        }

        public ClientRemotingCnf GetClientRemotingCnf()
        {
            // Returns a default-constructed object without calling the server.
            return new ClientRemotingCnf();
        }

        public void SetNetPerfThreshold(int NetPerfThreshold)
        {
            // Takes effect at the next ping. ThresholdErrors is not reset, so slow pings already
            // counted still count against the new value.
            this.NetPerfThreshold = NetPerfThreshold;
            return;

        }
        public void EnablePingTimer(bool Enable)
        {
            // Throws if called before Connect, because pingTimer is created there.
            pingTimer.Enabled = Enable;
        }
        /// <summary>
        /// The server hands the event to every client with o as its text.
        /// </summary>
        public void ServerEventTrigger(EventType Event, object o)
        {
            // The event goes as its int value. Convert.ToString turns a null o into "" and, for
            // example, 42 into "42".
            client.PutAsync(Resources.SendEventToAll, que => Tuple.Create((int)Event, Convert.ToString(o)));
        }
        /// <summary>
        /// The server keeps a setting sent over REST as its text; a flag comes back as the bool it was.
        /// </summary>
        public void SetGlobalClientSettings(string Key, object o)
        {
            client.PutAsync(Resources.GlobalClientSettings, que => Tuple.Create(Key, Convert.ToString(o)));
        }
        public object GetGlobalClientSettings(string Key)
        {
            string value = client.GetAsync<string>(Resources.GetGlobalClientSettings, Key);
            bool flag;
            // bool.TryParse ignores case, so a stored "True" or "false" comes back as a bool even
            // if it was first sent as a string. A null or any other text comes back unchanged.
            return bool.TryParse(value, out flag) ? (object)flag : value;
        }
        public void RemoveGlobalClientSettings(string Key)
        {
            client.PutAsync(Resources.RemoveGlobalClientSettings, que => Key);
        }
        public void MobileAppEditPatientsEnable(bool Enable)
        {
            // Sets a flag on the client object only. This line makes no server call.
            client.mobileAppEditPatientsEnable = Enable;
        }
        public bool MobileAppEditPatientsEnabled
        {
            get
            {
                return client.mobileAppEditPatientsEnable;
            }
        }
        public void HIPAALogEnable(bool Enable)
        {
            // Sets a flag on the client object only, like MobileAppEditPatientsEnable.
            client.enableHIPAALog = Enable;
        }
        public bool HIPAALogEnabled
        {
            get
            {
                return client.enableHIPAALog;
            }
        }
        public void PatientSelected(int patientID)
        {
            // The id is placed in the path, and nothing comes back.
            client.PutAsync(Resources.SelectPatient + patientID);
        }
        public void UserSelected(int userID)
        {
            client.PutAsync(Resources.SelectUser + userID);
        }
        public Patient GetPatient(int patientID)
        {
            // Looks the patient up by numeric id and maps the REST model to the local Patient.
            RESTModel.NoahDataObjects.Patient noahDataObject = client.GetAsync<RESTModel.NoahDataObjects.Patient>(Resources.GetPatientById + patientID);
            return Mapper.Map<Patient>(noahDataObject);
        }
        public Patient GetPatient(Guid patientGuid)
        {
            RESTModel.NoahDataObjects.Patient noahDataObject = client.GetAsync<RESTModel.NoahDataObjects.Patient>(Resources.GetPatientByGuid + patientGuid);
            return Mapper.Map<Patient>(noahDataObject);
        }

        public User GetUser(int userID)
        {
            RESTModel.NoahDataObjects.User noahDataObject = client.GetAsync<RESTModel.NoahDataObjects.User>(Resources.GetUserById + userID);
            return Mapper.Map<User>(noahDataObject);

        }
        public User GetUser(string loginName)
        {
            // The login name is appended to the path as is.
            RESTModel.NoahDataObjects.User noahDataObject = client.GetAsync<RESTModel.NoahDataObjects.User>(Resources.GetUserByLoginName + loginName);
            return Mapper.Map<User>(noahDataObject);

        }
        public void PutStaticCallContext(string CallContext)
        {
            RESTModel.Infrastructure.PutCallContextParams callContext = new RESTModel.Infrastructure.PutCallContextParams();
            callContext.CallContext = CallContext;
            // The call context string goes in a PutCallContextParams body, and the reply is
            // discarded.
            client.PutAsync<ArrayList>(Resources.PutCallContext, que => callContext, responseWrapper => { });

        }

        #region IDatabaseManager

        public NoahServerProxy.NoahGlobalFiles GetLatestNoahGlobalFile(NoahServerProxy.NoahGlobalFilesType fileType)
        {
            // The enum is cast to byte and appended to the path as a number.
            var dataRequest = client.CreateRequest(Resources.GetLatestNoahGlobalFile + (((byte)fileType)));
            var response = client.GetDataResponse<RESTModel.Responses.NoahGlobalFilesResponse>(dataRequest.GetResponse);
            // Takes the last result. For example, with three results it maps Results[2]. With none
            // it passes null to the mapper.
            var result = Mapper.Map<NoahServerProxy.NoahGlobalFiles>(response.Results.Length > 0 ? response.Results[response.Results.Length - 1] : null);
            return result;
        }

        public void GetUrlContent(string url, string path)
        {
            client.GetUrlContent(url, path);
        }

        /// <summary>
        /// Reads four access tokens from a base64-encoded UTF-8 JSON object and stores them on the
        /// client. A null argument leaves the stored tokens unchanged.
        /// </summary>
        private void HandleToken(string encodedToken)
        {
            if (encodedToken == null)
            {
                return;
            }
            // handle the authentiction token 
            byte[] data = Convert.FromBase64String(encodedToken);
            string decodedString = System.Text.Encoding.UTF8.GetString(data);

            JObject tokenResponse = JObject.Parse(decodedString);

            // A missing key gives a null JToken, the string cast turns that into null, and IsNull
            // stores "" instead.
            client._adminAuthAccessToken = IsNull((string)tokenResponse["adminAccesstoken"]);
            client._userAuthAccessToken = IsNull((string)tokenResponse["userAccesstoken"]);
            client._clientAuthAccessToken = IsNull((string)tokenResponse["clientAccesstoken"]);
            client._serverAuthAccessToken = IsNull((string)tokenResponse["serverAccesstoken"]);
        }

        private string IsNull(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            else
            {
                return (string)o;
            }
        }

        public bool ValidateLogin(string LoginName, object Password, out int UserID, Guid? TenantId = null)
        {
            bool returnValue = false;
            // Set first so the out parameter has a value even if the call below throws. On success
            // it is overwritten from the response.
            UserID = (int)NoahUser.UnknownUserID;

            RESTModel.Authentication.ValidateLoginParams param = new RESTModel.Authentication.ValidateLoginParams();

            param.userName = LoginName;
            // Password is cast directly, so it must be a string or null. Any other type throws
            // InvalidCastException.
            param.password = (string)Password;
            param.connectionGuid = this.connectionGuid;
            param.tenantId = TenantId;
            param.enableUserLimit = client.EnabledUserLimits();

            // pass along the serverAccess Token, if it exists so that a server authenication login can be authenticated.
            RESTModel.Infrastructure.PutAccessTokenParams token = new RESTModel.Infrastructure.PutAccessTokenParams();
            // An empty stored token is sent as null, not as "".
            token._serverAuthAccessToken = client._serverAuthAccessToken != string.Empty ? client._serverAuthAccessToken : default(string);

            // send the server authentication token as a message in the header, to post as an additional authentication.
            RESTModel.ValidateLoginResponse response = client.PostSecure<RESTModel.ValidateLoginResponse, RESTModel.Authentication.ValidateLoginParams>(RESTModel.Infrastructure.AuthTokenType.ServerAuthAccessToken, token, Resources.ValidateLoginAuthToken, param);

            returnValue = response.returnValue;
            UserID = response.UserID;

            // Tokens from the response replace the stored ones only when the server sends an
            // encoded token.
            HandleToken(response.encodedToken);

            return returnValue;
        }

        public void ResetAuthenticationToken()
        {
            client.ResetAuthenticationToken();
        }

        public void LogOffOnThisDevice()
        {
            // a deviceGuid is required to specifcy which device to log off.
            Guid deviceGuid = this.connectionGuid;
            // This shim's connection GUID is the device being logged off. The response is fetched
            // and ignored.
            var response = client.GetAsync<RESTModel.Responses.LogOffResponse>(Resources.LogOffOnThisDevice + (deviceGuid));
            // no return value
        }
        public byte[] GetPatientSetup(int patientID, int moduleID)
        {
            // Builds a request for the path and passes its GetResponse method to the client's
            // GetDataResponse, which reads the reply as the given type. Many getters below use the
            // same pair.
            var dataRequest = client.CreateRequest(Resources.GetPatientSetup + (patientID) + "/" + (moduleID));
            var response = client.GetDataResponse<RESTModel.Responses.GetPatientSetupResponse>(dataRequest.GetResponse);
            return response.vaPatientSetupData;
        }
        /// <summary>
        /// Retrieves all patient sessions
        /// </summary>
        /// <param name="patientID"></param>
        /// <returns></returns>
        public Session[] GetSessions(int patientID)
        {
            var dataRequest = client.CreateRequest(Resources.GetSessions + patientID);
            var response = client.GetDataResponse<RESTModel.Responses.GetSessionResponse>(dataRequest.GetResponse);

            var result = Mapper.Map<Session[]>(response.Results);
            return result;
        }
        public void DeletePatientSetup(int cookie, int patientID, int moduleID)
        {
            // The path holds cookie/patientID/moduleID, for example "7/12/3".
            client.DeleteAsync(Resources.DeletePatientSetup + (cookie) + "/" + (patientID) + "/" + (moduleID));
        }
        public void PutPatientSetup(int cookie, int patientID, int moduleID, byte[] setup)
        {
            // The setup bytes go inside a response-model object used as the request body.
            RESTModel.Responses.PutPatientSetupResponse resp = new RESTModel.Responses.PutPatientSetupResponse();
            resp.vaPatientSetupData = setup;
            client.PutAsync<RESTModel.Responses.PutPatientSetupResponse>(Resources.PutPatientSetup + (cookie) + "/" + (patientID) + "/" + (moduleID), rsp => resp);
        }

        public PatientSetup[] GetPatientSetupForCompanyModules(int moduleId)
        {
            var dataRequest = client.CreateRequest(Resources.GetPatientSetupForCompanyModules + moduleId);
            var response = client.GetDataResponse<RESTModel.Responses.PatientSetupResponse>(dataRequest.GetResponse);

            var result = Mapper.Map<PatientSetup[]>(response.Results);
            return result;
        }

        public PatientSetup[] GetPatientsSetup(int patientId, int moduleId)
        {
            var dataRequest = client.CreateRequest(Resources.GetPatientsSetup + patientId + "/" + moduleId);
            var response = client.GetDataResponse<RESTModel.Responses.PatientSetupResponse>(dataRequest.GetResponse);

            var result = Mapper.Map<PatientSetup[]>(response.Results);
            return result;
        }

        public byte[] GetUserSetup(int userID, int moduleID)
        {
            var dataRequest = client.CreateRequest(Resources.GetUserSetup + (userID) + "/" + (moduleID));
            var response = client.GetDataResponse<RESTModel.Responses.GetUserSetupResponse>(dataRequest.GetResponse);
            return response.vaUserSetupData;
        }
        public void DeleteUserSetup(int cookie, int userID, int moduleID)
        {
            client.DeleteAsync(Resources.DeleteUserSetup + (cookie) + "/" + (userID) + "/" + (moduleID));
        }
        public void PutUserSetup(int Cookie, int userID, int ModuleID, byte[] userSetup)
        {
            RESTModel.Responses.PutUserSetupResponse resp = new RESTModel.Responses.PutUserSetupResponse();
            resp.vaUserSetupData = userSetup;
            client.PutAsync<RESTModel.Responses.PutUserSetupResponse>(Resources.PutUserSetup + (Cookie) + "/" + (userID) + "/" + (ModuleID), rsp => resp);
        }
        public void DeletePatientIdentification(int patientID, int manufactureID, string identification)
        {
            client.DeleteAsync(Resources.DeletePatientIdentification + (patientID) + "/" + (manufactureID) + "/" + (identification));
        }
        public int[] GetPatientFromIdentification(string identification, int manufactureID)
        {
            // The identification text and the manufacturer id both go into the path. The reply is
            // an array of patient ids.
            var dataRequest = client.CreateRequest(Resources.GetPatientFromIdentification + (identification) + "/" + (manufactureID));
            return client.GetDataResponse<int[]>(dataRequest.GetResponse);
        }
        public void PutPatientIdentification(int patientID, int manufactureID, string identification)
        {
            client.PutAsync<string>(Resources.PutPatientIdentification + (patientID) + "/" + (manufactureID) + "/" + (identification));

        }
        public Action[] GetActions(int sessionID)
        {
            var dataRequest = client.CreateRequest(Resources.GetActions + sessionID);
            var response = client.GetDataResponse<RESTModel.Responses.GetActionResponse>(dataRequest.GetResponse);

            var result = Mapper.Map<Action[]>(response.Results);
            return result;
        }

        /// <summary>
        /// The request goes serialized to the server's database layer, and its answer replaces it.
        /// </summary>
        public void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper)
        {
            string wrapper = ObjectSerializer.ObjectToString(noahDataObjectWrapper);
            // The deserialized reply replaces the caller's object through the ref parameter.
            noahDataObjectWrapper = client.Post<object>(Resources.HandleNoahDataObjectWrapperInDb, que => wrapper);
        }

        public void HandleNoahEngineDataObject(ref object noahEngineDataObject)
        {
            string engineDataObject = ObjectSerializer.ObjectToString(noahEngineDataObject);
            noahEngineDataObject = client.Post<object>(Resources.HandleNoahEngineDataObject, que => engineDataObject);
        }
        public void DeleteAction(int cookie, int actionID, int DataTypeCode)
        {
            Action actionStatus;
            // The server's status comes back in actionStatus and is not used.
            client.DeleteAsync(Resources.DeleteAction, que => Tuple.Create(cookie, actionID, DataTypeCode), out actionStatus);

        }
        public void DeleteArchivedActions(int cookie, int actionId)
        {
            client.DeleteAsync(Resources.DeleteArchivedActions + (cookie) + "/" + (actionId));
        }

        public void PutAction(int cookie, int actionID, opType ot, ref Action action, byte[] publicData, byte[] privateData, FastView fastView)
        {
            RESTModel.Request.PutActionRequestorParams rp = new RESTModel.Request.PutActionRequestorParams();
            rp.privateData = privateData;
            rp.publicData = publicData;
            rp.fastView = Mapper.Map<RESTModel.NoahDataObjects.FastView>(fastView);
            rp.action = Mapper.Map<RESTModel.NoahDataObjects.Action>(action);
            rp.opType = ot;
            // A lambda cannot capture a ref parameter, so the action is copied into a local. If
            // the callback never runs, action keeps its old value.
            Action newAction = action;
            client.PutAsync<ArrayList>(Resources.PutActionRequestor + (cookie) + "/" + (actionID), rId => rp, responseWrapper =>
            {
                newAction = Mapper.Map<Action>(responseWrapper.action);
            });
            action = newAction;
        }

        public bool ValidateXMLAudiogramFormat(byte[] data, ref string resultString)

        {
            bool response = false;

            var dataRequest = client.CreateRequest(Resources.XmlValidationAudiogram);

            // The two settings come from the client's local db and are posted along with the data.
            string userSetupClass = client.db.GetSetting("UserSetupClass");
            string userSetupProperty = client.db.GetSetting("UserSetupProperty");

            var resp = client.Post<RESTModel.Responses.XmlValidationAudiogramResponse>(Resources.XmlValidationAudiogram, que => Tuple.Create(userSetupClass, userSetupProperty, data));

            // With no response the method returns false and leaves resultString unchanged.
            // ValidateXMLFormat below does the same.
            if (resp != null)
            {
                response = resp.returnValue;
                resultString = resp.resultString;
            }

            return response;
        }

        public bool ValidateXMLFormat(byte[] data, short dataTypeCode, short dataFmtStd, ref string resultString)
        {
            bool response = false;

            var dataRequest = client.CreateRequest(Resources.XmlValidation);

            var resp = client.Post<RESTModel.Responses.XmlValidationResponse>(Resources.XmlValidation, que => Tuple.Create(dataTypeCode, dataFmtStd, data));

            if (resp != null)
            {
                response = resp.returnValue;
                resultString = resp.resultString;
            }

            return response;
        }


        public void PutValidationFiles(byte[] ba)
        {
            client.PutAsync<ArrayList>(Resources.PutValidationFiles, que => ba);
        }

        public int GetNumberOfConnectedNoahClients()
        {
            return 0; // used in GlobalTest only, not supported over REST
        }

        public string GetDbManagedAssemblyName()
        {
            return null;  // used in GlobalTest only, not supported over REST
        }

        public void ArchiveAction(int actionId)
        {
            // The path is Resources.ArchiveAction, then "/", then the id.
            client.PutAsync(Resources.ArchiveAction + "/" + (actionId));

        }

        public void GetActionData(int actionID, out byte[] publicData, out byte[] privateData)
        {
            var dataRequest = client.CreateRequest(Resources.GetActionData + (actionID));
            var response = client.GetDataResponse<RESTModel.Responses.GetActionDataResponse>(dataRequest.GetResponse);

            // Both byte arrays come from a single response.
            publicData = response.publicData;
            privateData = response.privateData;

            return;
        }

        public void GetFastView(int actionID, out FastView fastView)
        {
            var dataRequest = client.CreateRequest(Resources.GetFastView + (actionID));
            var response = client.GetDataResponse<RESTModel.Responses.GetFastViewResponse>(dataRequest.GetResponse);

            fastView = Mapper.Map<FastView>(response.fastView);
            return;
        }

        public void DeleteFastView(int actionID)
        {
            client.DeleteAsync(Resources.DeleteFastView + (actionID));
        }

        public void DeleteSession(int cookie, int sessionID)
        {
            client.DeleteAsync(Resources.DeleteSession + (cookie) + "/" + (sessionID));
        }
        public void PutSession(int cookie, ref Session session)
        {
            // Copied to a local for the same reason as in PutAction: lambdas cannot capture ref
            // parameters.
            Session sessionParam = session;
            var responseWrapper = client.PutAsync<Tuple<Session>>(Resources.PutSession + (cookie), que => sessionParam);

            // NOTE: due to how noah puts sessions for this client, i.e. just passes in a reference and expects it to be set,
            //       we are actually setting this entire thing from the response.  Therefore we also can't return the action
            Session newSession = Mapper.Map<Session>(responseWrapper.Item1);
            session = newSession;
        }
        public int[] GetActionReferences(int actionID)
        {
            var dataRequest = client.CreateRequest(Resources.GetActionReferences + (actionID));
            return client.GetDataResponse<int[]>(dataRequest.GetResponse);
        }
        public void DeleteActionReferences(int cookie, int actionID)
        {
            client.DeleteAsync(Resources.DeleteActionReferences + (cookie) + "/" + (actionID));
        }
        public void PutActionReferences(int cookie, int ActionID, int[] actionReferences)
        {
            RESTModel.Responses.PutActionReferencesResponse resp = new RESTModel.Responses.PutActionReferencesResponse();
            resp.actionReferences = actionReferences;
            client.PutAsync<RESTModel.Responses.PutActionReferencesResponse>(Resources.PutActionReferences + (cookie) + "/" + (ActionID), resp1 => resp);
        }

        public void PatientUpdated(int cookie, int patientID)
        {
            client.PutAsync<string>(Resources.PatientUpdated + (cookie) + '/' + patientID);
        }

        public void UserUpdated(int cookie, int userID)
        {
            client.PutAsync<string>(Resources.UserUpdated + cookie + '/' + userID);
        }

        public int GetActionCollectionCount(int moduleID)
        {
            var dataRequest = client.CreateRequest(Resources.GetActionCollectionCount + moduleID);
            var response = client.GetDataResponse<RESTModel.Responses.GetActionCountResponse>(dataRequest.GetResponse);
            return response.count;
        }

        public Action[] GetActionCollection(int moduleID)
        {
            var dataRequest = client.CreateRequest(Resources.GetActionCollection + (moduleID));
            var response = client.GetDataResponse<RESTModel.Responses.GetActionResponse>(dataRequest.GetResponse);

            var result = Mapper.Map<Action[]>(response.Results);
            return result;
        }

        public int GetArchivedActionsCount(int actionId, bool selectUnBoundActionArchive)
        {
            // A bool prints as "True" or "False", so actionId 42 with true gives the path suffix
            // "42/True".
            var dataRequest = client.CreateRequest(Resources.GetArchivedActionsCount + (actionId) + "/" + selectUnBoundActionArchive);
            var response = client.GetDataResponse<RESTModel.Responses.GetArchivedActionCountResponse>(dataRequest.GetResponse);
            return response.count;
        }

        public Action[] GetArchivedActions(int actionId)
        {
            var dataRequest = client.CreateRequest(Resources.GetArchivedActions + (actionId));
            var response = client.GetDataResponse<RESTModel.Responses.GetActionResponse>(dataRequest.GetResponse);

            var result = Mapper.Map<Action[]>(response.Results);
            return result;
        }

        public Patient PutPatient(Patient patient)
        {
            RESTModel.NoahDataObjects.Patient restPatient = Mapper.Map<RESTModel.NoahDataObjects.Patient>(patient);
            HttpStatusCodeStorage holder = new HttpStatusCodeStorage();
            // The server's copy of the patient is mapped back and returned, so the caller gets
            // whatever the server filled in.
            RESTModel.NoahDataObjects.Patient responsePatient = client.PostAsync<RESTModel.NoahDataObjects.Patient>(Resources.PostPatient, que => restPatient, responseWrapper => holder = responseWrapper);
            Patient pat = Mapper.Map<Patient>(responsePatient);
            return pat;
        }

        public int QueryPatientCount(Patient Params)
        {
            RESTModel.NoahDataObjects.Patient restPatient = Mapper.Map<RESTModel.NoahDataObjects.Patient>(Params);
            HttpStatusCodeStorage status = new HttpStatusCodeStorage();

            // The mapped Patient serves as the filter for the count query.
            RESTModel.Responses.QueryPatientCountResponse countResponse = client.GetResponse<RESTModel.Responses.QueryPatientCountResponse, RESTModel.NoahDataObjects.Patient>(Resources.GetQueryPatientCount, que => restPatient, responseWrapper => status = responseWrapper);
            return countResponse.count;
        }

        public Patient[] QueryPatient(Patient Params)
        {
            RESTModel.NoahDataObjects.Patient restPatient = Mapper.Map<RESTModel.NoahDataObjects.Patient>(Params);
            HttpStatusCodeStorage status = new HttpStatusCodeStorage();

            RESTModel.Responses.QueryPatientResponse queryResponse = client.GetResponse<RESTModel.Responses.QueryPatientResponse, RESTModel.NoahDataObjects.Patient>(Resources.GetQueryPatient, que => restPatient, responseWrapper => status = responseWrapper);

            var result = Mapper.Map<Patient[]>(queryResponse.Results);
            return result;
        }

        public void GetLicenseInfo(out LicenseInfo licenseInfo)
        {
            HttpStatusCodeStorage status = new HttpStatusCodeStorage();
            // The request body is null. Only the typed response is used.
            RESTModel.Responses.LicenseInfoResponse licResponse = client.GetResponse<RESTModel.Responses.LicenseInfoResponse, string>(Resources.GetLicenseInfo, que => null, responseWrapper => status = responseWrapper);
            RESTModel.NoahDataObjects.LicenseInfo restLic = licResponse.licenseInfo;
            licenseInfo = Mapper.Map<LicenseInfo>(restLic);
        }

        public int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate)
        {
            // Both dates use the round-trip "o" format, which keeps fractional seconds and the
            // time-zone kind in the path.
            var dataRequest = client.CreateRequest(Resources.GetUnBoundActionIDs + startDate.ToString("o") + '/' + endDate.ToString("o"));
            return client.GetDataResponse<int[]>(dataRequest.GetResponse);
        }

        public UnBoundAction[] GetUnBoundActions(int[] actionIDs)
        {
            RESTModel.Responses.GetUnboundActionIDsParams param = new RESTModel.Responses.GetUnboundActionIDsParams { actionIDs = actionIDs };

            // The ids are joined with commas in the path and also sent as a parameter object. For
            // example, {3, 7, 9} gives "3,7,9", and an empty array gives "".
            var response = client.GetAsync<RESTModel.Responses.GetUnboundActionResponse>(Resources.GetUnBoundActions + string.Join(",", actionIDs), param);

            var result = Mapper.Map<UnBoundAction[]>(response.Results);
            return result;
        }

        public UnBoundAction[] GetArchivedUnBoundActions(int actionId)
        {
            var response = client.GetAsync<RESTModel.Responses.GetUnboundActionResponse>(Resources.GetArchivedUnBoundActions + actionId);

            var result = Mapper.Map<UnBoundAction[]>(response.Results);
            return result;
        }

        public UnBoundAction GetUnBoundAction(int actionID)
        {
            RESTModel.NoahDataObjects.UnBoundAction unbound = client.GetAsync<RESTModel.NoahDataObjects.UnBoundAction>(Resources.GetUnBoundAction + (actionID));
            return Mapper.Map<UnBoundAction>(unbound);
        }

        public void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData)
        {
            RESTModel.Responses.GetUnBoundDataResponse udr = client.GetAsync<RESTModel.Responses.GetUnBoundDataResponse>(Resources.GetUnBoundActionData + (actionID));
            publicData = udr.pubData;
            privateData = udr.privData;
        }

        public void PutUnBoundAction(int cookie, int actionID, opType ot, ref UnBoundAction action, byte[] publicData, byte[] privateData)
        {
            RESTModel.Request.PutUnboundActionRequestorParams param = new RESTModel.Request.PutUnboundActionRequestorParams();
            param.publicData = publicData;
            param.privateData = privateData;
            param.action = Mapper.Map<RESTModel.NoahDataObjects.UnBoundAction>(action);
            param.opType = ot;

            var responseWrapper = client.PutAsync<ArrayList>(Resources.PutUnBoundActionRequestor + (cookie) + "/" + (actionID), rid => param);

            // The action the server returns replaces the caller's action through the ref
            // parameter.
            UnBoundAction newAction = Mapper.Map<UnBoundAction>(responseWrapper.action);
            action = newAction;
        }

        public void ArchiveUnBoundAction(int actionId)
        {
            client.PutAsync<string>(Resources.ArchiveUnBoundAction + actionId);
        }

        public void DeleteUnBoundAction(int cookie, int actionID, int DataTypeCode)
        {
            UnBoundAction unboundStatus;
            client.DeleteAsync(Resources.DeleteUnBoundAction, que => Tuple.Create(cookie, actionID, DataTypeCode), out unboundStatus);
        }
        public void DeleteArchivedUnBoundActions(int cookie, int actionId)
        {
            client.DeleteAsync(Resources.DeleteArchivedUnBoundActions + cookie + '/' + actionId);
        }

        public int[] GetUnBoundActionReferences(int actionID)
        {
            var dataRequest = client.CreateRequest(Resources.GetUnBoundActionReferences + (actionID));
            return client.GetDataResponse<int[]>(dataRequest.GetResponse);
        }
        public void DeleteUnBoundActionReferences(int cookie, int actionID)
        {
            client.DeleteAsync(Resources.DeleteUnBoundActionReferences + cookie + '/' + actionID);
        }
        public void PutUnBoundActionReferences(int cookie, int ActionID, int[] actionReferences)
        {
            RESTModel.Responses.PutActionReferencesResponse resp = new RESTModel.Responses.PutActionReferencesResponse();
            resp.actionReferences = actionReferences;
            client.PutAsync<RESTModel.Responses.PutActionReferencesResponse>(Resources.PutUnBoundActionReferences + cookie + '/' + ActionID, resp1 => resp);
        }

        public byte[] GetPreference(int id)
        {
            RESTModel.Responses.GetPreferenceResponse gpr = client.GetAsync<RESTModel.Responses.GetPreferenceResponse>(Resources.GetPreference + (id));
            return gpr.preference;
        }

        public void SetPreference(int cookie, int id, byte[] preference, bool allowUpdate)
        {
            RESTModel.Request.SetPreferenceParams param = new RESTModel.Request.SetPreferenceParams();
            param.preference = preference;
            param.allowUpdate = allowUpdate;

            var dataRequest = client.CreateRequest(Resources.SetPreference + cookie + '/' + id);
            // The preference bytes and the allowUpdate flag go as the request body, and the path
            // holds cookie/id.
            client.SendRequest(dataRequest, param);
        }

        public void PutNewStorage(string stgName)
        {
            // The name is sent both in the query string, as is, and as the body.
            var dataRequest = client.CreateRequest(Resources.PutNewStorage + "?stgName=" + stgName);
            client.SendRequest(dataRequest, stgName);
        }

        public ServerVersion GetServerVersion()
        {
            var dataRequest = client.CreateRequest(Resources.GetServerVersion);
            var resp = client.GetDataResponse<RESTModel.Responses.GetServerVersionResponse>(dataRequest.GetResponse);
            return Mapper.Map<ServerVersion>(resp.serverVersion);
        }

        public ServerProperties GetServerProperties()
        {
            var dataRequest = client.CreateRequest(Resources.GetServerProperties);
            var resp = client.GetDataResponse<RESTModel.Responses.GetServerPropertiesResponse>(dataRequest.GetResponse);
            return Mapper.Map<ServerProperties>(resp.serverProperties);
        }

        public Action GetAction(int actionID)
        {
            var resp = client.GetAsync<RESTModel.Responses.GetActionResponse>(Resources.GetAction + (actionID));

            var result = Mapper.Map<Action>(resp.action);
            return result;
        }

        public Session GetSession(int sessionID)
        {
            var resp = client.GetAsync<RESTModel.Responses.GetSessionResponse>(Resources.GetSession + (sessionID));

            var result = Mapper.Map<Session>(resp.session);
            return result;
        }
        public void HIPAALogAddRec(HIPAALogRec hlr)
        {
            client.PutAsync(Resources.HIPAALogAddRec, que => Mapper.Map<RESTModel.NoahDataObjects.HIPAALogRec>(hlr));
        }
        public void HIPAALogExAddRec(HIPAALogRec hlr)
        {
            client.PutAsync(Resources.HIPAALogExAddRec, que => Mapper.Map<RESTModel.NoahDataObjects.HIPAALogRec>(hlr));
        }
        public List<NoahDataObjects.HIPAALogRec> HIPAALogRetrieveRecs(ref object ObjNextRec, DateTime StartDT, DateTime StopDT)
        {
            // ObjNextRec must be a string or null. The value the response returns replaces it, so
            // the caller can pass it back to continue from there.
            var response = client.Post<RESTModel.Responses.GetHIPAALogRetrieveResponse, RESTModel.Request.HIPAALogRetrieveRecsRequest>(Resources.HIPAALogRetrieveRecsRequest,
                    new RESTModel.Request.HIPAALogRetrieveRecsRequest()
                    {
                        StartDT = StartDT,
                        StopDT = StopDT,
                        ObjNextRec = (string)ObjNextRec
                    });

            ObjNextRec = response.ObjNextRec;
            return Mapper.Map<List<NoahDataObjects.HIPAALogRec>>(response.HIPAALogRecs);
        }
        public List<NoahDataObjects.HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object ObjNextRec, DateTime StartDT, DateTime StopDT, string archiveFile)
        {
            // The dates, the position to go on from and the archive file go as the route's request body.
            var dataRequest = client.CreateRequest(Resources.HIPAALogRetrieveArchivedRecords);
            client.SendRequest(dataRequest, new RESTModel.Requests.GetArchivedHIPAALogs { StartDateTime = StartDT, EndDateTime = StopDT, ObjectNextRecord = (string)ObjNextRec, ArchiveFile = archiveFile });
            var respPayload = client.GetDataResponse<RESTModel.Responses.GetHIPAALogRetrieveResponse>(dataRequest.GetResponse);

            // The continuation value is handed back the same way as in HIPAALogRetrieveRecs.
            ObjNextRec = respPayload.ObjNextRec;
            return Mapper.Map<List<NoahDataObjects.HIPAALogRec>>(respPayload.HIPAALogRecs);
        }

        public string HIPAALogGetArchivedPath()
        {
            var dataRequest = client.CreateRequest(Resources.HIPAALogGetArchivedPath);
            var respPayload = client.GetDataResponse<RESTModel.Responses.GetHIPAALogArchivedPathResponse>(dataRequest.GetResponse);
            return respPayload.ArchivedPath;
        }
        public bool HIPAALogSaveArchivedPath(string path)
        {
            RESTModel.Responses.GetHIPAALogSaveArchivedPathResponse resp = client.GetAsync<RESTModel.Responses.GetHIPAALogSaveArchivedPathResponse>(Resources.HIPAALogSaveArchivedPath + (path));
            return resp.returnValue;
        }
        public string[] HIPAALogGetArchivedFiles()
        {
            var dataRequest = client.CreateRequest(Resources.HIPAALogGetArchivedFiles);
            var respPayload = client.GetDataResponse<RESTModel.Responses.GetHIPAALogArchivedFilesResponse>(dataRequest.GetResponse);
            return respPayload.ArchivedFiles;
        }
        public int HIPAALogArchiveRecords(DateTime priorToDate)
        {
            // The date goes into the path as the 64-bit value from ToBinary, which also carries
            // its Kind. The reply gives a record count. HIPAALogDeleteRecords encodes its date the
            // same way.
            RESTModel.Responses.HipaaLogRecordsResponse resp = client.GetAsync<RESTModel.Responses.HipaaLogRecordsResponse>(Resources.HIPAALogArchiveRecords + priorToDate.ToBinary());
            return resp.count;
        }
        public int HIPAALogDeleteRecords(DateTime priorToDate)
        {
            RESTModel.Responses.HipaaLogRecordsResponse resp = client.GetAsync<RESTModel.Responses.HipaaLogRecordsResponse>(Resources.HIPAALogDeleteRecords + priorToDate.ToBinary());
            return resp.count;
        }
        public object HIPAALogBackupActivityLog(string backupPath)
        {
            // backupPath is appended to the path as is, and the result object comes straight from
            // the response.
            RESTModel.Responses.HipaaLogBackupActivityLogResponse resp = client.GetAsync<RESTModel.Responses.HipaaLogBackupActivityLogResponse>(Resources.HIPAALogBackupActivityLog + backupPath);
            return resp.retVal;
        }
        public object HIPAALogRestoreActivityLog(string backupPath)
        {
            RESTModel.Responses.HipaaLogRestoreActivityLogResponse resp = client.GetAsync<RESTModel.Responses.HipaaLogRestoreActivityLogResponse>(Resources.HIPAALogRestoreActivityLog + backupPath);
            return resp.retVal;
        }
        public HIPAALogCapabilities HIPAALogGetCapabilties()
        {
            RESTModel.Responses.HIPAALogCapabilitiesResponse resp = client.GetAsync<RESTModel.Responses.HIPAALogCapabilitiesResponse>(Resources.HIPAALogGetCapabilties);
            return resp.capabilities;
        }

        public DataProcessingAgreement GetAgreement(DataProcessingAgreement agreement)
        {
            var dataRequest = client.CreateRequest(Resources.Agreement);
            // The agreement is mapped to the REST model, posted, and the returned agreement is
            // mapped back.
            var resp = client.Post<RESTModel.Responses.GetAgreementResponse, RESTModel.NoahDataObjects.DataProcessingAgreement>(Resources.Agreement, Mapper.Map<RESTModel.NoahDataObjects.DataProcessingAgreement>(agreement));
            return Mapper.Map<DataProcessingAgreement>(resp.agreement);
        }

        public bool AcceptAgreement(AcceptDataProcessingAgreement acceptedAgreement)
        {
            var dataRequest = client.CreateRequest(Resources.AcceptAgreement);
            var resp = client.Post<RESTModel.Responses.AcceptAgreementResponse, RESTModel.NoahDataObjects.AcceptDataProcessingAgreement>(Resources.AcceptAgreement, Mapper.Map<RESTModel.NoahDataObjects.AcceptDataProcessingAgreement>(acceptedAgreement));
            return resp.returnValue;
        }

        public bool RevokeAgreement()
        {
            var dataRequest = client.CreateRequest(Resources.RevokeAgreement);
            // The revoke is made by fetching the response for the route. Its returnValue is passed
            // back.
            var resp = client.GetDataResponse<RESTModel.Responses.RevokeAgreementResponse>(dataRequest.GetResponse);
            return resp.returnValue;
        }
        #endregion

        #region INoahServerManager

        public int GlobobVersion
        {
            get
            {
                // Each read of this property is a server round trip.
                return client.GetAsync<int>(Resources.GlobobVersion);

            }
        }

        public List<ActionCategory> ActionCategories
        {
            get
            {
                // Each getter from here to Protocols makes a round trip on each read and returns a
                // newly mapped list.
                var dataRequest = client.CreateRequest(Resources.ActionCategories);
                var results = client.GetDataResponse<RESTModel.Responses.ActionCategoriesResponse>(dataRequest.GetResponse);
                var result = Mapper.Map<List<ActionCategory>>(results.Results);
                return result;
            }
        }

        public List<DataType> DataTypes
        {
            get
            {
                var dataRequest = client.CreateRequest(Resources.DataTypes);
                RESTModel.Responses.DataTypesResponse results = client.GetDataResponse<RESTModel.Responses.DataTypesResponse>(dataRequest.GetResponse);
                var result = Mapper.Map<List<DataType>>(results.Results);
                return result;
            }
        }

        public List<Manufacturer> Manufacturers
        {
            get
            {
                var dataRequest = client.CreateRequest(Resources.Manufacturers);
                var results = client.GetDataResponse<RESTModel.Responses.ManufacturersResponse>(dataRequest.GetResponse);
                var result = Mapper.Map<List<Manufacturer>>(results.Results);
                return result;
            }
        }

        public List<ModuleCategory> ModuleCategories
        {
            get
            {
                var dataRequest = client.CreateRequest(Resources.ModuleCategories);
                var results = client.GetDataResponse<RESTModel.Responses.ModuleCategoriesResponse>(dataRequest.GetResponse);
                var result = Mapper.Map<List<ModuleCategory>>(results.Results);
                return result;
            }
        }

        public List<Protocol> Protocols
        {
            get
            {
                var dataRequest = client.CreateRequest(Resources.Protocols);
                var results = client.GetDataResponse<RESTModel.Responses.ProtocolsResponse>(dataRequest.GetResponse);
                var result = Mapper.Map<List<Protocol>>(results.Results);
                return result;
            }
        }

        public string[] GetManufacturerSetupKeys(int manufacturerid)
        {
            var dataRequest = client.CreateRequest(Resources.GetManufacturerSetupKeys + manufacturerid);
            return client.GetDataResponse<string[]>(dataRequest.GetResponse);
        }

        public ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys)
        {
            RESTModel.Responses.GetManufacturerSetupParams param = new RESTModel.Responses.GetManufacturerSetupParams();
            param.keys = keys;
            var dataRequest = client.CreateRequest(Resources.GetManufacturerSetup + (manufacturerid));

            // The keys are posted, and the reply array is mapped to local ManufacturerSetup
            // objects.
            var resp = client.Post<RESTModel.ManufacturerSetup[], RESTModel.Responses.GetManufacturerSetupParams>(Resources.GetManufacturerSetup + manufacturerid, param);

            var result = Mapper.Map<ManufacturerSetup[]>(resp);
            return result;
        }

        public void PutManufacturerSetup(ManufacturerSetup[] setupdata)
        {
            var dataRequest = client.CreateRequest(Resources.PutManufacturerSetup);
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.ManufacturerSetup[]>(setupdata));
        }

        public void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs)
        {
            // The path ends in ModuleID followed by '/', and the permission ids go as the body.
            var dataRequest = client.CreateRequest(Resources.PutMobileAppPermissions + ModuleID + '/');
            client.SendRequest(dataRequest, PermissionIDs);
        }

        public int[] GetMobileAppPermissions(int ModuleID)
        {
            var dataRequest = client.CreateRequest(Resources.GetMobileAppPermissions + (ModuleID));
            return client.GetDataResponse<int[]>(dataRequest.GetResponse);
        }

        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs)
        {
            var dataRequest = client.CreateRequest(Resources.DelMobileAppPermissions + ModuleID + '/');
            client.SendRequest(dataRequest, PermissionIDs);
        }

        public void PutAppPermissions(AppPermission[] appPermissions)
        {
            var dataRequest = client.CreateRequest(Resources.PutAppPermissions);
            client.SendRequest(dataRequest, appPermissions);
        }

        public AppPermission[] GetAppPermissions()
        {
            var dataRequest = client.CreateRequest(Resources.GetAppPermissions);
            var result = client.GetDataResponse<AppPermission[]>(dataRequest.GetResponse);
            return result;
        }

        public void DelAppPermissions(AppPermission[] appPermissions)
        {
            var dataRequest = client.CreateRequest(Resources.DelAppPermissions);
            client.SendRequest(dataRequest, appPermissions);
        }

        public MobileApp[] GetMobileApps()
        {
            var dataRequest = client.CreateRequest(Resources.GetMobileApps);
            var result = client.GetDataResponse<MobileApp[]>(dataRequest.GetResponse);
            return result;
        }

        // The REST API has no route to register or unregister an app.
        public void RegisterMobileApp(MobileApp mobileApp) { throw new NotSupportedException("The Noah server's REST API cannot register a mobile app"); }
        public void UnregisterMobileApp(int ModuleID) { throw new NotSupportedException("The Noah server's REST API cannot unregister a mobile app"); }

        public bool IsHostNameAvailable(string hostName)
        {
            // The host name is appended to the path as is. The reply is read directly as a bool.
            var dataRequest = client.CreateRequest(Resources.IsHostNameAvailable + (hostName));
            var result = client.GetDataResponse<bool>(dataRequest.GetResponse);
            return result;
        }

        public void AddNameToRemoteHost(string hostName)
        {
            var dataRequest = client.CreateRequest(Resources.AddNameToRemoteHost);
            client.SendRequest(dataRequest, hostName);
        }

        public void DeleteNameForRemoteHost(string hostName)
        {
            var dataRequest = client.CreateRequest(Resources.DeleteNameForRemoteHost + '/' + hostName);
            client.SendRequest(dataRequest, hostName);
        }

        public IEnumerable<string> GetNamesForRemoteHost()
        {
            var dataRequest = client.CreateRequest(Resources.GetNamesForRemoteHost);
            var result = client.GetDataResponse<IEnumerable<string>>(dataRequest.GetResponse);
            return result;
        }

        public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey)
        {
            var dataRequest = client.CreateRequest(Resources.ClaimRemoteHostNames);
            // Sends the key and then reads the reply of that same request as the claimed names.
            client.SendRequest(dataRequest, ownershipKey);
            var result = client.GetDataResponse<IEnumerable<string>>(dataRequest.GetResponse);
            return result;
        }

        public void ChangeEmail(string email)
        {
            var dataRequest = client.CreateRequest(Resources.ChangeEmail);
            client.SendRequest(dataRequest, email);
        }

        public void PutMobileCnf(MobileCnf mobileCnf)
        {
            var dataRequest = client.CreateRequest(Resources.PutMobileCnf);
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.MobileCnf>(mobileCnf));
        }

        public MobileCnf GetMobileCnf()
        {
            var dataRequest = client.CreateRequest(Resources.GetMobileCnf);
            // The reply is read directly as the local MobileCnf type, whereas PutMobileCnf maps to
            // the REST model first.
            var result = client.GetDataResponse<MobileCnf>(dataRequest.GetResponse);
            return result;

        }

        public void PutAppAcceptStates(AppAcceptState[] appAccepts)
        {
            var dataRequest = client.CreateRequest(Resources.PutAppAcceptStates);
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.AppAcceptState[]>(appAccepts));
        }

        public void PutServiceAppDataRequirements(int ModuleID, AppDataRequirements appDataRequirements)
        {
            var dataRequest = client.CreateRequest(Resources.PutServiceAppDataRequirements + ModuleID + '/');
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.AppDataRequirements>(appDataRequirements));
        }

        public void CreateDashboardAlert(DashboardAlert dashboardAlert)
        {
            var dataRequest = client.CreateRequest(Resources.CreateDashboardAlert);
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.DashboardAlert>(dashboardAlert));
        }

        public void UpdateDashboardAlert(DashboardAlert dashboardAlert)
        {
            var dataRequest = client.CreateRequest(Resources.UpdateDashboardAlert);
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.DashboardAlert>(dashboardAlert));
        }

        public void ArchiveDashboardAlert(Guid alertGUID)
        {
            var dataRequest = client.CreateRequest(Resources.ArchiveDashboardAlert + (alertGUID));
            client.SendRequest(dataRequest, null);
        }

        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions)
        {
            var dataRequest = client.CreateRequest(Resources.GetDashboardAlerts);
            // The mapped search options are sent on the request whose reply is then read as
            // alerts.
            client.SendRequest(dataRequest, Mapper.Map<RESTModel.DashboardAlertSearchOptions>(searchOptions));
            var result = client.GetDataResponse<DashboardAlert[]>(dataRequest.GetResponse);
            return result;
        }
        public int[] GetActionIDsFromDashboardGroup(Guid group)
        {
            var dataRequest = client.CreateRequest(Resources.GetActionIDsFromDashboardGroup + (group));
            var result = client.GetDataResponse<int[]>(dataRequest.GetResponse);
            return result;
        }

        public object DataAccessNoLogin(object obj)
        {
            // The object is posted and the reply is passed back without mapping.
            var result = client.Post<object>(Resources.DataAccessNoLogin, que => obj);
            return result;
        }

        #endregion

        #region  ILockPatient
        public bool LockPatient(int PatientID, int UserID, out int LockedByUserID)
        {
            // The path holds PatientID/UserID. The reply says whether the lock was taken and which
            // user holds it.
            var dataRequest = client.CreateRequest(Resources.LockPatient + (PatientID) + "/" + (UserID));
            var response = client.GetDataResponse<RESTModel.Responses.LockPatientResponse>(dataRequest.GetResponse);
            LockedByUserID = response.LockedByUserID;
            return response.returnValue;
        }
        
        public bool UnlockPatient(int PatientID)
        {
            var dataRequest = client.CreateRequest(Resources.UnlockPatient + (PatientID));
            var response = client.GetDataResponse<RESTModel.Responses.UnlockPatientResponse>(dataRequest.GetResponse);
            return response.returnValue;
        }

        public bool UnlockLockPatient(int PatientID, Guid oldConnectionGUID, int UserID, out int LockedByUserID)
        {
            // Releases the lock held under the old connection GUID and takes it for UserID,
            // returning the holder the same way LockPatient does.
            var dataRequest = client.CreateRequest(Resources.UnlockLockPatient + PatientID + '/' + oldConnectionGUID + '/' + UserID);
            var result = client.GetDataResponse<RESTModel.Responses.UnlockLockPatientResponse>(dataRequest.GetResponse);
            LockedByUserID = result.LockedByUserID;
            return result.returnValue;
        }
            

        public void DumpPatientLocks()
        {
            // no-op
        }
        #endregion

        /// <summary>
        /// Unlike the ping path, this writes the state without ConnectionStateLock.
        /// </summary>
        private void CheckConnectionState()
        {
            // With no event sink there is nothing to report to, so it returns without checking.
            if (m_eventSink == null)
            {
                return;
            }

            if (!client.SignalRClientConnected())
            {
                // Only ever sets WCFDisconnected. Moving back to Connected is left to the ping
                // path.
                m_connectionState = ConnectionStateType.WCFDisconnected;
            }
        }

        /// <summary>
        /// Creates the shared static HttpClient on first use, with no request timeout. Disconnect
        /// disposes it and clears the field.
        /// </summary>
        HttpClient GetDefaultHttpClient()
        {
            if (defaultHttpClient == null)
            {
                // Here you can set your default request headers
                defaultHttpClient = new HttpClient()
                {
                    Timeout = Timeout.InfiniteTimeSpan
                };
            }
            return defaultHttpClient;
        }

        public RESTClient Client
        {
            get
            {
                // Null before the first successful Connect.
                return client;
            }
        }

        public Guid ConnectionGuid
        {
            get
            {
                // The GUID most recently given to Connect.
                return this.connectionGuid;
            }
        }
    }
}
