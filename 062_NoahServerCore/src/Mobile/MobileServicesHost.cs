/*
 * Registers this server with a provisioning service, opens a relay-backed WCF ServiceHost with
 * shared-access-signature credentials, and handles Service Bus queue messages.
 * StartNoahMobileServices starts one background thread that asks the public server whether mobile
 * services are enabled and waits a minute after most answers. While services are enabled, that
 * thread calls StartNoahMobileServices2, which gets connection keys, tears down the previous host
 * and queue, opens the host, starts the inactivity timer and sets the configuration state. When
 * services are disabled, RemoveQueueRestartMobileServices sets ExpectStopQueue, which blocks
 * further starts and ends ProcessMessages. The static _servicehostLock serializes start, teardown
 * and close across all instances.
 */
using System;
using System.Linq;
using System.ServiceModel.Activation;
using System.ServiceModel.Configuration;
using System.Timers;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Cryptography;
using Microsoft.ServiceBus;
using Microsoft.ServiceBus.Messaging;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using NoahDataObjects;
using NoahServerApp;
using NoahServerCloudProvisioning;
using NoahServerPublic;
using NoahServerPublic.Model;
using CoreUtil.Message;

namespace NoahServerCore.Mobile
{
    public class MobileServicesHost : IDisposable
    {
        /// <summary>
        /// Static, so every instance shares it. Monitor locks are reentrant, which lets HostClose
        /// call StartNoahMobileServices2 while it already holds this lock.
        /// </summary>
        private static object _servicehostLock = new object();
        /// <summary>
        /// Static queue client shared by all instances. RemoveQueueAtServiceBus does nothing while
        /// it is null.
        /// </summary>
        private static QueueClient _queueClient = null;
        private static QueueDescription _queueDescription;
        private static string _remotehostId = string.Empty;
        private static string alternateConfigFile = MobileServiceClientName.remotehostexeconfig.Value();
        /// <summary>
        /// Built once, from the common application-data folder and alternateConfigFile joined with
        /// the platform separator.
        /// </summary>
        private static string hostConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format("PRIRERA{0}Noah Server{0}Noah Mobile{0}{1}", Path.DirectorySeparatorChar, alternateConfigFile));

        /// <summary>
        /// Read from ServerSettings once, when the type is initialized.
        /// </summary>
        private static int RestartMobileServicesRetryTime = CoreUtil.ServerSettings.Instance.RestartMobileServicesRetryTime;

        /// <summary>
        /// Raised under _servicehostLock before the polling thread starts and cleared when that
        /// thread ends, so StartNoahMobileServices does not start a second polling thread while one
        /// is running.
        /// </summary>
        private bool RestartingThreadRunning = false;

        /// <summary>
        /// While true, StartNoahMobileServices2 returns false at once and the ProcessMessages loop
        /// ends. StartNoahMobileServices clears it again.
        /// </summary>
        private bool ExpectStopQueue = false;

        private bool _Disposed;

        private Thread _processMsgThread = null;
        /// <summary>
        /// Milliseconds to wait per Join attempt in StopThreadRemoveQueue. The wait repeats until
        /// the thread ends.
        /// </summary>
        private int ThreadJoinTimeout = 10000;

        /// <summary>
        /// Set by SetKeys from the connection keys returned by the provisioning service.
        /// </summary>
        private string _sbName;
        private string _sbKey;
        private string _sbQueueName;
        private string _queueName;
        private string _queueKey;
        private string _relayName;
        private string _relayListenPolicyKeyName;
        private string _relayListenPolicyKey;

        // AzureCloud Service instance for current instance of Noah Server
        private ServiceHost _serviceHost;

        /// <summary>
        /// The relay host. Both open methods read it, and StopThreadRemoveQueue and HostClose set
        /// it to null.
        /// </summary>
        public ServiceHost Host
        {
            get { return _serviceHost; }
            internal set { _serviceHost = value; }
        }

        public MobileServicesHost()
        {

        }

        /// <summary>
        /// Initializes and starts the Noah Mobile Server WCF Service
        /// </summary>
        public void StartNoahMobileServices()
        {
            // Returns without doing anything when mobile services are turned off in the settings.
            // Otherwise it clears ExpectStopQueue and starts the polling thread unless one is
            // already running.
            lock (_servicehostLock)
            {
                if (CoreUtil.ServerSettings.Instance.StartMobileServices == false)
                    return;

                if (this.RestartingThreadRunning == false)
                {
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, " Mobile Services Instance: " + MyDynDns.Instance.MyFQDomainName + "  Mobile Services Online State: " + MyDynDns.Instance.MyMobileServicesOnlineState));
                    this.ExpectStopQueue = false;
                    this.StartRestartNoahMobileThread();
                }
            }
        }

        /// <summary>
        /// Called only while _servicehostLock is held. The flag is raised before the thread starts,
        /// so a second caller sees it at once.
        /// </summary>
        private void StartRestartNoahMobileThread()
        {
            this.RestartingThreadRunning = true;
            Thread thrd = new Thread(RestartNoahMobileServicesThread);
            thrd.Start();
        }

        /// <summary>
        /// Server-error, invalid-IP-data and on-hold answers wait 60 s and ask again. An enabled
        /// answer reruns StartNoahMobileServices2 and then waits 60 s, so the host registers again
        /// about every minute while services stay enabled. A disabled answer removes the queue,
        /// leaves the loop and clears RestartingThreadRunning so that a later
        /// StartNoahMobileServices can start a new thread.
        /// </summary>
        internal void RestartNoahMobileServicesThread()
        {
            // Request mobile services state from Mobile Public Server
            // If it returns "true" Restart Mobile Services else close thread
            Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Mobile Services Restarting Thread started"));
            while (true)
            {
                MobileServicesSetupState mobileState = PublicServerControlEx.IsMobileServicesEnabled();

                if(mobileState == MobileServicesSetupState.MOBILE_PUBLIC_SERVERERROR)
                {
                    Thread.Sleep(60000);
                }
                if(mobileState == MobileServicesSetupState.MOBILE_IP_DATA_INVALID)
                {
                    Thread.Sleep(60000);
                }
                if(mobileState == MobileServicesSetupState.MOBILE_SETUP_ONHOLD)
                {
                    Thread.Sleep(60000);
                }
                if (mobileState == MobileServicesSetupState.MOBILE_SERVICES_ENABLED)
                {
                    this.StartNoahMobileServices2();
                    Thread.Sleep(60000);
                }
                if (mobileState == MobileServicesSetupState.MOBILE_SERVICES_DISABLED)
                {
                    this.RemoveQueueRestartMobileServices();
                    break;
                }
            }
            this.RestartingThreadRunning = false;
        }

        /// <summary>
        /// Returns false when a stop is pending, when the provisioning call returns no keys, or
        /// when a step throws. It returns true only after every step has run. Under the lock the
        /// order is: get keys, tear down the previous host, thread and queue, store the keys, open
        /// the host, start the inactivity timer, reset the configuration state, run a state check,
        /// then take the queue name and key from MobileConfiguration.
        /// </summary>
        public bool StartNoahMobileServices2()
        {
            lock (_servicehostLock)
            {
                if (this.ExpectStopQueue == true)
                {
                    return false;
                }

                var connectionBehavior = new ConnectionBehaviorAttribute();
                connectionBehavior.Online += ConnectionBehavior_Online;
                connectionBehavior.Offline += ConnectionBehavior_Offline;

                connectionBehavior.Connecting += connectionBehavior_Connecting;

                try
                {
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Mobile Services Host signup begins"));
                    // Also reports this host as online to the provisioning service. On success the
                    // keys are cached in MyDynDns.LastConnectionKeys.
                    ConnectionKeys keys = MobileServicesHost.SetConnectionStatusForHost(true);

                    if (keys == null)
                    {
                        Program.trace(new TraceMsg(TraceLevel.FATAL, 0, "Failed to register with Mobile Public Server."));
                        return false;
                    }

                    // Close previous service connection first.
                    StopThreadRemoveQueue();

                    this.SetKeys(keys);

                    // Both open calls read this.Host. An exception from OpenRelayServiceBusSASKey
                    // or from attaching the handlers lands in the catch below, and the method
                    // returns false.
                    this.OpenRelayServiceBusSASKey();
                    this.OpenRelayServiceBus();
                    this.Host.Faulted += new EventHandler(_serviceHost_Faulted);
                    this.Host.Closed += new EventHandler(_serviceHost_Closed);

                    // Because registration repeats about once a minute, each call passes
                    // MobileConfig's 30-second throttle and re-arms the timer.
                    MobileConfig.Instance.StartInActivityTimer();

                    // Maintenance mode must be checked here, because it may be started while the service isn't registered at the Noah Mobile Server yet.
                    DataProvider.Instance.readConfig();
                    if (DataProvider.Instance.MobileServicesConfig.MobileConfigState != MobileSvcConfigState.MOBILSVCMAINTANANCE)
                    {
                        DataProvider.Instance.MobileServicesConfig.MobileConfigState = MobileSvcConfigState.MOBILSVCNORMAL;
                        DataProvider.Instance.writeConfig();
                    }

                    StateCheck stateCheck = new StateCheck();
                    stateCheck.checkState();

                    // These overwrite the queue name and key that SetKeys has just stored from the
                    // connection keys.
                    _queueName = MobileConfiguration.Instance.ReceiverQueueName;
                    _queueKey = MobileConfiguration.Instance.ReceiverQueueSASKey;

                    // Alert for changed WCF AzureCloud Service
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Mobile Services Instance: " + MyDynDns.Instance.MyFQDomainName + "  Mobile Services Online State: " + MyDynDns.Instance.MyMobileServicesOnlineState));

                    this.ExpectStopQueue = false;
                }
                catch (Exception ex)
                {
                    Program.trace(new TraceMsg(TraceLevel.FATAL, 0, "Mobile Services Host initialization failed", ex));
                    return false;
                }
                Program.trace(new TraceMsg(TraceLevel.FATAL, 0, "Mobile Services Host signup successfull"));
                return true;
            }
        }

        /// <summary>
        /// Tears down in order: close an opened host and drop it, wait for the processing thread,
        /// close the queue client, then ask the provisioning service to remove the queue. The join
        /// loop has no upper bound and logs once per ThreadJoinTimeout until the thread ends. The
        /// processing thread must therefore notice ExpectStopQueue or fail out of its loop.
        /// </summary>
        private void StopThreadRemoveQueue()
        {
            // Close previous service connection first.
            if (this.Host != null)
            {
                if (this.Host.State == CommunicationState.Opened)
                {
                    this.Host.Close();
                }
                this.Host = null;
            }

            // Stop processing thread
            if (_processMsgThread != null)
            {
                bool res = _processMsgThread.Join(ThreadJoinTimeout);
                while (res == false)
                {
                    Program.trace("Waiting for the processMsgThread to stop." + ThreadJoinTimeout);
                    res = _processMsgThread.Join(ThreadJoinTimeout);
                }
            }

            // Remove messaging queue at service bus
            if (_queueClient != null)
            {
                var operationOutcome = _queueClient.Try(x => x.Close());
                if (operationOutcome.DidThrow)
                {
                    Program.trace("Failed to close the queue client");
                    Program.trace(operationOutcome.ExceptionThatWasThrown);
                }
            }

            // does not throw exceptions
            MobileServicesHost.RemoveQueueAtServiceBus(new ConnectionKeys(), new Guid(MyDynDns.Instance.RomaDeviceId));
        }

        /// <summary>
        /// Sets the stop flag under the lock before the teardown. A StartNoahMobileServices2 call
        /// waiting on the lock then returns false instead of opening the host again.
        /// </summary>
        internal void RemoveQueueRestartMobileServices()
        {
            lock (_servicehostLock)
            {
                this.ExpectStopQueue = true;
                StopThreadRemoveQueue();
            }
        }

        /// <summary>
        /// A null keys object leaves all earlier values in place. ServiceBusQueueName fills both
        /// _sbQueueName and _queueName.
        /// </summary>
        private void SetKeys(ConnectionKeys keys)
        {
            if (keys != null)
            {
                _sbName = keys.ServiceBusNamespace;
                _sbKey = keys.ServiceBusKey;
                _sbQueueName = keys.ServiceBusQueueName;
                _queueName = keys.ServiceBusQueueName;
                _queueKey = keys.ServiceBusQueueSASKey;
                _relayName = keys.ServiceBusRelayName;
                _relayListenPolicyKeyName = keys.RelayServiceBusName;
                _relayListenPolicyKey = keys.RelayServiceBusKey;
            }
        }

        /// <summary>
        /// Only logs; nothing here reopens the host.
        /// </summary>
        void _serviceHost_Faulted(object sender, EventArgs e)
        {
            // gets called as a result of an exception thrown by a product code route
            Program.trace(new TraceMsg(TraceLevel.ERROR, 0, " EXCEPTION Host_Faulted Exception: "));
        }

        void _serviceHost_Closed(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Names the queue with a fresh GUID. If a queue with that name exists it is deleted, and a
        /// failed delete is retried up to three more times. The queue gets the configured message
        /// TTL, and the service removes it after an hour of idleness. A failed create is retried up
        /// to ten times; each try deletes the queue and creates it again, and a try where the queue
        /// no longer exists does nothing. The client is built from the connection string, not from
        /// tokenProvider. The queue name and queueKey are stored at the end.
        /// </summary>
        private void SetUpMessageQueue(string remoteId, TokenProvider tokenProvider, string queueKey, string sbName)
        {
            string queueName = Guid.NewGuid().ToString();

            // Find and delete a queue pre-existing to preserve the intended queueName.
            var nm = new NamespaceManager(sbName, tokenProvider);
            if (nm.QueueExists(queueName))
            {
                var operationOutcome1 = nm.Try(x => x.DeleteQueue(queueName));
                if (operationOutcome1.DidThrow)
                {
                    Program.trace(" ERROR: Deleting previous queue failed.");

                    // Retry a few times. Will keep reporting an error until it eventually is capable of creating the queue again.
                    for (int i = 0; i < 3; i++)
                    {
                        if (i != 0)
                        {
                            Program.trace("SetUpMessageQueue: DeleteQueue trial " + i.ToString() + " out of 3 attempt.");
                        }

                        if (nm.QueueExists(queueName))
                        {
                            operationOutcome1 = nm.Try(x => x.DeleteQueue(queueName));
                            if (operationOutcome1.DidThrow)
                            {
                                if(i == 2)
                                { 
                                    Program.trace(" Delete Queue failed 3 times. ERROR: Retry also failed.");
                                }
                            }
                            else
                            {
                                Program.trace("Delete queue Successfull!");
                                break;
                            }
                        }
                    }
                }

                Program.trace(" Deleting previous queue completed.");
            }

            var qd = new QueueDescription(queueName);

            // Configurable Noah Interface "Message TTL".
            TimeSpan timeSpan = CoreUtil.MobileConfiguration.MessageTTL;
            qd.DefaultMessageTimeToLive = timeSpan;
            qd.AutoDeleteOnIdle = TimeSpan.FromHours(1);

            var operationOutcome = nm.Try(x => _queueDescription = x.CreateQueue(qd));
            if (operationOutcome.DidThrow)
            {
                Program.trace(" ERROR: Creating queue failed.");

                // Retry deleting a few times. Will keep reporting an error until it eventually is capable of creating the queue again.
                for (int i = 0; i < 10; i++)
                {
                    if (i == 0)
                    {
                        Program.trace("SetUpMessageQueue: DeleteQueue / CreateQueue trial " + i.ToString() + " out of 10 attempt.");
                    }

                    if (nm.QueueExists(queueName))
                    {
                        var operationOutcome1 = nm.Try(x => x.DeleteQueue(queueName));
                        if (operationOutcome1.DidThrow)
                        {
                            if (i == 9)
                            {
                                Program.trace(" ERROR: Retry Deleting queue failed.");
                            }
                        }
                        else
                        {
                            operationOutcome = nm.Try(x => _queueDescription = x.CreateQueue(qd));
                            if (operationOutcome.DidThrow)
                            {
                                if (i == 9)
                                {
                                    Program.trace(" ERROR: Retry Creating queue failed.");
                                }
                            }
                            else
                            {
                                Program.trace("Delete queue/create queue Successfull!: i = " + i.ToString());
                                break;
                            }
                        }
                    }
                }
            }

            _queueClient = QueueClient.CreateFromConnectionString(ConnectionStrings.ServiceBusConnectionString, queueName);

            if (_queueClient == null)
            {
                Program.trace(" ERROR: Queue client is null.");
            }
            if (_queueClient.IsClosed == true)
            {
                Program.trace(" ERROR: Queue client is closed.");
            }

            this._queueName = queueName;
            this._queueKey = queueKey;
        }

        /// <summary>
        /// Runs until ExpectStopQueue is set. Receive waits up to 60 seconds, so a stop request is
        /// seen within about a minute. Messages labelled CommandVerifyServiceBusInstance go to
        /// ParseMessage, which completes them. Every other message is abandoned, which releases its
        /// lock so that it can be delivered again.
        /// </summary>
        public void ProcessMessages()
        {

            while (this.ExpectStopQueue == false)
            {
                BrokeredMessage message = null;
                try
                {
                    message = _queueClient.Receive(TimeSpan.FromSeconds(60));

                    if (message == null)
                    {
                        continue;
                    }

                    if (string.Equals(message.Label, MessageType.CommandVerifyServiceBusInstance) == true)
                    {
                        if (ParseMessage(message) == false)
                        {
                            Program.trace(" ERROR: DIAGNOSTICS: Parse Message failed");
                        }

                        continue;
                    }

                    var operationOutcome = message.Try(x => x.Abandon());
                    if (operationOutcome.DidThrow)
                    {
                        message.Abandon();
                        Program.trace(new TraceMsg(TraceLevel.INFO, 0, "WilcardException occurred in ProcessMessages()", operationOutcome.ExceptionThatWasThrown));
                    }

                    if (this.ExpectStopQueue == true)
                    {
                        break;
                    }
                }
                catch (MessagingEntityNotFoundException)
                {
                    // A missing queue ends the loop for good. This catch must stay above the
                    // MessagingException catch because the not-found exception derives from
                    // MessagingException.
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, "MobileServicesHost.ProcessMessages: Exiting processing loop. The messaging was not found. This occurs if the service has been unregistered with the Noah Main Server.", new NoahException("MOBILE_SERVICE_UNREGISTERED")));
                    break;
                }
                catch (UnauthorizedAccessException ex)
                {
                    // An expired or missing token is only logged, and the loop keeps receiving
                    // with the same client.
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, "MobileServicesHost.ProcessMessages: Access to the queue has expired or is unauthorized, so it requires a shared access signature (SAS) token that grants the required rights or another token that is still valid", new NoahException("SERVICE_BUS_EXPIRED_TOKEN", ex)));
                }
                catch (MessagingException ex)
                {
                    // Transient errors retry at once. Non-transient errors abandon the message if
                    // one was received, then continue.
                    if (ex.IsTransient == true)
                    {
                        Program.trace(new TraceMsg(TraceLevel.INFO, 0, "MobileServicesHost.ProcessMessages: Transient Error. Retry.", new NoahException("SERVICE_BUS_MESSAGING_EXCEPTION")));
                        continue;
                    }
                    else
                    {
                        Program.trace(new TraceMsg(TraceLevel.INFO, 0, "MobileServicesHost.ProcessMessages: Non-transient Error", new NoahException("SERVICE_BUS_MESSAGING_EXCEPTION")));
                        if (message != null)
                        {
                            message.Abandon();
                        }
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and the loop goes on. This includes a missing
                    // RoutingKey thrown out of ParseMessage.
                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, "MobileServicesHost.ProcessMessages: Unknown Exception", new NoahException("SERVICE_BUS_MESSAGING_EXCEPTION")));
                }
            }
        }



        /// <summary>
        /// Handles one diagnostics request. The RemoteHostId and DiagnosticsId properties must be
        /// present and parse as GUIDs. RemoteHostId must also equal MyDynDns.RomaDeviceId as text,
        /// compared ordinally and case-sensitively, so the same GUID in a different letter case is
        /// rejected. Diagnostics run and are reported first; a failure there is logged and the
        /// method goes on. It returns false only for these checks or a malformed routing key. Once
        /// dispatch is tried it returns true, even if the invoked method threw.
        /// </summary>
        private bool ParseMessage(BrokeredMessage message)
        {
            string remoteHostIdInString, diagnosticsIdInString;

            try
            {
                remoteHostIdInString = message.Properties["RemoteHostId"].ToString();
                Guid remoteHostId = Guid.Parse(remoteHostIdInString);

                diagnosticsIdInString = message.Properties["DiagnosticsId"].ToString();
                Guid diagnosticsId = Guid.Parse(diagnosticsIdInString);
            }
            catch (Exception ex)
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Could not parse message", ex));
                return false;
            }
            if (MyDynDns.Instance.RomaDeviceId != remoteHostIdInString)
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Message is not addressed to this host", new Exception("RomaDeviceId!=remoteHostIdInString")));
                return false;
            }
            try
            {
                RunDiagnostics(Guid.Parse(remoteHostIdInString), Guid.Parse(diagnosticsIdInString));
            }
            catch (Exception ex)
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Failed to run the diagnostic", ex));
            }

            // A missing RoutingKey property throws KeyNotFoundException out of this method.
            string routingKey = message.Properties["RoutingKey"].ToString();

            // The key must have exactly six '|'-separated parts, with "TypeRemoteAssembly" as the
            // second. Parts four to six name the assembly, type and method. Example:
            // "a|TypeRemoteAssembly|b|MyAsm|MyNs.MyType|Run" loads MyAsm and calls
            // MyNs.MyType.Run(message).
            var determiners = routingKey.Split('|');
            const int RemoteAssemblyTypeIndex = 1;
            if (determiners.Length != 6 || string.Equals(determiners[RemoteAssemblyTypeIndex], "TypeRemoteAssembly") == false)
            {
                Program.trace("ERROR: routingKey is malformed: " + routingKey);
                return false;
            }

            string domain = determiners[2];
            string assemblyName = determiners[3];
            string Class = determiners[4];
            string method = determiners[5];

            try
            {
                // InvokeMember logs exceptions from the target itself, so the message is completed
                // even when the target method throws. If Complete fails, the message is abandoned
                // instead.
                Assembly assembly = Assembly.Load(assemblyName);

                this.InvokeMember(assembly, Class, method, new object[] { message });

                var operationOutcome = message.Try(x => x.Complete());
                if (operationOutcome.DidThrow)
                {
                    Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Mobile Services Host: Complete Message failed", operationOutcome.ExceptionThatWasThrown));
                    message.Abandon();
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                Program.trace(new TraceMsg(TraceLevel.FATAL, 0, " EXCEPTION UnauthorizedAccessException: ", uae));
            }
            catch (Exception ex)
            {
                Program.trace(new TraceMsg(TraceLevel.FATAL, 0, " EXCEPTION Exception: ", ex));
            }
            return true;
        }

        /// <summary>
        /// Runs the probes and packs their results, this host's configuration string and both IDs
        /// into a DiagnosticResult. It then sends that result to the public server; the reply text
        /// is only traced.
        /// </summary>
        private void RunDiagnostics(Guid remoteHostId, Guid diagnosticsId)
        {
            var Details = this.RunProbes();

            DiagnosticResult result = new DiagnosticResult();
            result.HostDescription = MyDynDns.Instance.RomaDeviceConfigurationString;
            result.RemoteHostId = remoteHostId;
            result.DiagnosticsId = diagnosticsId;
            result.HostInfo = Details;

            string res = PublicServerControl.PublicTriggerDiagnosticsResponse(remoteHostId, diagnosticsId, result);
            Program.trace(true, "triggerDiagnosticsResponse(" + remoteHostId + " , " + diagnosticsId + ") returned: " + res);
        }

        /// <summary>
        /// Looks up a public method on typeName whose single parameter type is exactly the runtime
        /// type of arguments[0]. It invokes that method with a null target, so the method must be
        /// static. A type or method that is not found raises a NullReferenceException that reaches
        /// the caller. Exceptions thrown by the target are only logged.
        /// </summary>
        private void InvokeMember(Assembly assembly, string typeName, string memberName, object[] arguments)
        {
            Program.trace(new TraceMsg(TraceLevel.INFO, 0, "RUN: " + typeName + "." + memberName + "()"));

            MethodInfo targetMethod = assembly.GetType(typeName).GetMethod(memberName, new Type[] { arguments[0].GetType() });

            var operationOutcome = arguments.Try(x => targetMethod.Invoke(null, x));
            if (operationOutcome.DidThrow)
            {
                Program.trace(new TraceMsg(TraceLevel.FATAL, 0, " INVOKE RAISED EXCEPTION: ", operationOutcome.ExceptionThatWasThrown));
            }
        }

        /// <summary>
        /// Runs the probes through DelayingRunProbes with a null argument. Each TestResult maps to
        /// one HealthInfo, in the same order.
        /// </summary>
        List<HealthInfo> RunProbes()
        {
            List<MobileServicesProber.TestResult> results = MobileServicesProber.TestResult.DelayingRunProbes(null);

            List<HealthInfo> details = new List<HealthInfo>();

            foreach (var result in results)
            {
                details.Add(
                new HealthInfo()
                {
                    TestPassed = result.TestPassed,
                    Details = result.Details,
                    TestType = result.TestType,
                    Problems = result.Problems,
                    TestCategoryOrder = result.TestCategoryOrder,
                    TestCategoryDescription = result.TestCategoryDescription,
                    TestCategoryCombinationType = result.TestCategoryCombinationType
                }
                );
            }
            return details;
        }

        /// <summary>
        /// Builds a SAS token behaviour from the relay listen policy name and key, adds it to every
        /// endpoint of Host, then opens Host. SetKeys must have run first so that the name and key
        /// are set. Exceptions go to the caller.
        /// </summary>
        public void OpenRelayServiceBusSASKey()
        {
            var sasCredential = new TransportClientEndpointBehavior();
            sasCredential.TokenProvider = TokenProvider.CreateSharedAccessSignatureTokenProvider(this._relayListenPolicyKeyName, this._relayListenPolicyKey);

            this.Host.Description.Endpoints.OfType<ServiceEndpoint>().ToList().ForEach(
                    ep => ep.Behaviors.Add(sasCredential));

            Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Opening web service host"));

            Program.trace("Starting WCF service on this platform.");

            this.Host.Open();
        }

        /// <summary>
        /// Same credential step as OpenRelayServiceBusSASKey, but wrapped in Try. A failure while
        /// adding behaviours or opening the host is logged and swallowed.
        /// </summary>
        public void OpenRelayServiceBus()
        {
            TransportClientEndpointBehavior sasCredential = new TransportClientEndpointBehavior();
            sasCredential.TokenProvider = TokenProvider.CreateSharedAccessSignatureTokenProvider(this._relayListenPolicyKeyName, this._relayListenPolicyKey);

            var operationOutcome06 = this.Host.Description.Endpoints.OfType<ServiceEndpoint>
                ().ToList().Try(x =>
                {
                    x.ForEach(ep => ep.Behaviors.Add(sasCredential));

                    Program.trace("Opening web service host...");

                    this.Host.Open();
                });

            if (operationOutcome06.DidThrow)
            { Program.trace("SC: ERROR Caught exception when opening ServiceHost."); }
        }

        /// <summary>
        /// Closes the current host, then repeats both open calls with the stored relay policy name
        /// and key.
        /// </summary>
        private void connectionBehavior_Connecting(object sender, EventArgs e)
        {
            ConnectionKeys keys = MyDynDns.Instance.LastConnectionKeys;

            this._serviceHost.Close();

            this.OpenRelayServiceBusSASKey();
            this.OpenRelayServiceBus();
        }

        /// <summary>
        /// Reads a timeout in whole minutes, like MobileConfig's version but with a one-minute
        /// default for null, empty or non-integer text. "5" gives five minutes.
        /// </summary>
        private static TimeSpan GetTimeSpan(string timeOut)
        {
            if (string.IsNullOrEmpty(timeOut))
                return TimeSpan.FromMinutes(1);

            int value;
            if (int.TryParse(timeOut, out value))
                return TimeSpan.FromMinutes(value);

            return TimeSpan.FromMinutes(1);
        }

        /// <summary>
        /// Disposes and stop Noah Mobile Server WCF Service
        /// 500 ms waiting for service detteh elease etc
        /// </summary>
        internal void HostClose(bool restartNoahMobileOnException)
        {
            // Closes and drops Host while holding the lock. A faulted host causes a room-status
            // resend when restartNoahMobileOnException is true. An exception with the exact
            // message compared below also resends and calls StartNoahMobileServices2. That call
            // takes the same lock again on this thread without blocking. Any other exception
            // aborts the host.
            lock (_servicehostLock)
            {
                try
                {
                    if (this.Host != null)
                    {
                        this.Host.Close();
                        // 500 ms waiting for service dettach release
                        Thread.Sleep(500);
                        this.Host = null;
                    }
                }
                catch (CommunicationObjectFaultedException coex)
                {
                    // Restart performed on exception
                    if (restartNoahMobileOnException == true)
                    {
                        PublicServerControlEx.resendMobileRoomStatus();
                    }

                    Program.trace(new TraceMsg(TraceLevel.INFO, 0, " INFO: Mobile Services are most likely unavailable, pending a restart or reconfiguration."));
                    Program.trace(coex);
                }
                catch (Exception ex)
                {
                    // The match is on the exact message text, so an exception with different
                    // wording goes to the abort branch.
                    if (ex.Message == "Object is closed: ThreadInfo is refreshed")
                    {
                        // Restart performed on exception
                        if (restartNoahMobileOnException == true)
                        {
                            PublicServerControlEx.resendMobileRoomStatus();
                            this.StartNoahMobileServices2();
                        }

                        Program.trace(new TraceMsg(TraceLevel.INFO, 0, " INFO: Mobile Services are most likely unavailable, pending a restart or reconfiguration."));
                        Program.trace(ex);
                    }
                    else
                    {
                        Program.trace(new TraceMsg(TraceLevel.ERROR, 0, " EXCEPTION in Stop", ex));
                        this.Host.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Closes without any restart attempt and swallows anything that HostClose lets escape.
        /// </summary>
        private void CloseNoahMobileServices()
        {
            try
            {
                this.HostClose(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes only while _Disposed is false. Every exception is swallowed, so Dispose does not
        /// throw from here.
        /// </summary>
        private void InternalDispose(bool disposing)
        {
            try
            {
                if (this._Disposed == false)
                    this.CloseNoahMobileServices();
            }
            catch (Exception)
            {

            }
        }

        public void Dispose()
        {
            this.InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each call builds a new provisioning client over NetTcpBinding. It adds a transport
        /// behaviour given the primary and backup communication settings, and close, receive and
        /// send timeouts in minutes.
        /// </summary>
        static ProvisioningClient NewProvisioningClient()
        {
            ProvisioningClient schedulingClient = new ProvisioningClient();

            schedulingClient.Endpoint.Behaviors.Add(new MyDynDns.TransportClientBehaviourWithAnAlternatePathAndTimeout(ProvisioningConfigurationClientBehaviour.CORE_COMMUNICATION, ProvisioningConfigurationClientBehaviour.CORE_COMMUNICATION_BACKUP));
            NetTcpBinding binding = new NetTcpBinding();
            binding.CloseTimeout = TimeSpan.FromMinutes(ProvisioningConfigurationClientBehaviour.CORE_BINDING_CLOSE_TIMEOUT);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(ProvisioningConfigurationClientBehaviour.CORE_BINDING_RECEIVE_TIMEOUT);
            binding.SendTimeout = TimeSpan.FromMinutes(ProvisioningConfigurationClientBehaviour.CORE_BINDING_SEND_TIMEOUT);
            schedulingClient.Endpoint.Binding = binding;
            return schedulingClient;
        }

        /// <summary>
        /// Does nothing while _queueClient is null. Otherwise it asks the provisioning service to
        /// remove the queue for remoteId and then closes the queue client. A failure in either step
        /// is logged and does not stop the next step.
        /// </summary>
        static void RemoveQueueAtServiceBus(ConnectionKeys keys, Guid remoteId)
        {
            if (_queueClient == null)
            {
                return;
            }

            var operationOutcome33 = NewProvisioningClient().TryUse(x => x.RemoveQueue(keys, remoteId));

            if (operationOutcome33.DidThrow)
            {
                Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Failed to remove the queue remotely.", operationOutcome33.ExceptionThatWasThrown));
            }

            var operationOutcome32 = _queueClient.Try(x => x.Close());
            if (operationOutcome32.DidThrow)
            {
                Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Can not close queue client.", operationOutcome32.ExceptionThatWasThrown));
            }
        }

        /// <summary>
        /// Update cloud service to online/offline zstate
        /// </summary>
        /// <param name="isOnline"></param>
        public static ConnectionKeys SetConnectionStatusForHost(bool isOnline)
        {
            // Returns null when MyDynDns has no instance or the provisioning call throws. Non-null
            // keys are also cached in LastConnectionKeys, which connectionBehavior_Connecting
            // reads.
            if (MyDynDns.Instance == null)
                return null;

            ConnectionKeys keys;

            // Establish connection and send data
            try
            {
                keys = NewProvisioningClient().SetConnectionStatusForHost(MyDynDns.Instance.RomaDeviceId, isOnline);

                if (keys != null)
                {
                    MyDynDns.Instance.LastConnectionKeys = keys;
                }

                return keys;
            }
            catch (Exception exc)
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "EXCEPTION SetConnectionStatusForHost", new NoahException("SET_CONNECTION_STATUS_FAILED", exc)));
                return null;
            }
        }

        /// <summary>
        /// Handling online state of service
        /// </summary>
        private static void ConnectionBehavior_Online(object sender, EventArgs e)
        {
            // Records the online state before reporting it. The returned keys are used only
            // through the caching in SetConnectionStatusForHost.
            MyDynDns.Instance.MyMobileServicesOnlineState = MobileOnlineState.ONLINE;
            MobileServicesHost.SetConnectionStatusForHost(true);
        }

        /// <summary>
        /// Handling offline state of service
        /// </summary>
        private static void ConnectionBehavior_Offline(object sender, EventArgs e)
        {
            // Offline counterpart; the report is sent with isOnline false.
            MyDynDns.Instance.MyMobileServicesOnlineState = MobileOnlineState.OFFLINE;
            MobileServicesHost.SetConnectionStatusForHost(false);
        }
    }
}
