/*
 * Connects to a SignalR hub at the events base URL plus a fixed route, joins a group named by a
 * tenant id and an event subscription id, and hands each received message to a caller-supplied
 * callback. One of four constructors decides how logging is wired, and ConfigureLogging applies
 * that choice when the connection is built. StartListening builds the connection only while none
 * exists: it registers the message handler and a Closed handler, starts the connection, then joins
 * the group. StopListening leaves the group if connected, unregisters the handler, clears the
 * field and stops the connection. When the connection closes and no ClosedCallback is set, it
 * restarts after a random delay and rejoins.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Velnelin.Now.Rtm.Client
{
    public class RtmClient
    {
        /// <summary>
        /// Appended to the base URL when the hub URL is built; as a public static field, changing
        /// it affects connections built later by every instance.
        /// </summary>
        public static string VelnelinNowRteRoute = "/rteeventshub";
        private readonly string _eventsBaseUrl;
        private Action<VelnelinNowEventMessage> _callback;
        private Action<Exception> _closedCallback;
        private IDisposable _messageEventHandler;

        /// <summary>
        /// Null until StartListening builds it and again after StopListening; this null check is
        /// what makes repeated StartListening calls do nothing.
        /// </summary>
        private HubConnection _connection;
        private readonly Guid _tenantId;
        private readonly Guid _eventSubscriptionId;
        private readonly ILoggerProvider _loggerProvider;

        private readonly Action<ILoggingBuilder> _loggingBuilderConfigureAction;


        /// <summary>
        /// Lets the caller configure the logging builder directly; _loggerProvider stays null, and
        /// ConfigureLogging uses this action instead.
        /// </summary>
        public RtmClient(Guid tenantId, Guid eventSubscriptionId, Action<ILoggingBuilder> loggingBuilderConfigureAction,
            string eventsBaseUrl = "https://localhost:52599")
        {
            _eventsBaseUrl = eventsBaseUrl;
            _tenantId = tenantId;
            _eventSubscriptionId = eventSubscriptionId;
            _loggingBuilderConfigureAction = loggingBuilderConfigureAction;
        }


        public RtmClient(Guid tenantId, Guid eventSubscriptionId, ILoggerProvider loggerProvider,
            string eventsBaseUrl = "https://localhost:52599")
        {
            _eventsBaseUrl = eventsBaseUrl;
            _tenantId = tenantId;
            _eventSubscriptionId = eventSubscriptionId;
            _loggerProvider = loggerProvider;
        }


        /// <summary>
        /// Wraps the single logger in a CustomLoggerProvider so it is added to the logging builder
        /// like the provider case.
        /// </summary>
        public RtmClient(
            Guid tenantId,
            Guid eventSubscriptionId,
            ILogger logger,
            string eventsBaseUrl = "https://localhost:52599")
        {
            _eventsBaseUrl = eventsBaseUrl;
            _tenantId = tenantId;
            _eventSubscriptionId = eventSubscriptionId;
            _loggerProvider = new CustomLoggerProvider(logger);
        }



        public RtmClient(
            Guid tenantId,
            Guid eventSubscriptionId,
            CustomDelegatingLoggerConfiguration delegatedLoggerConfiguration,
            string eventsBaseUrl = "https://localhost:52599")
        {
            _eventsBaseUrl = eventsBaseUrl;
            _tenantId = tenantId;
            _eventSubscriptionId = eventSubscriptionId;

            var logger = new CustomDelegatingLogger(delegatedLoggerConfiguration);

            _loggerProvider = new CustomLoggerProvider(logger);
        }


        public async Task StartListening()
        {
            if (this._connection == null)
            {
                _connection = new HubConnectionBuilder()
                    .WithUrl(_eventsBaseUrl + VelnelinNowRteRoute)
                    .ConfigureLogging(ConfigureLogging).Build();
                // The captured local lets the Closed handler tell whether this connection is still
                // current; after StopListening, _connection no longer equals it and no reconnect
                // is attempted.
                var connection = _connection;

                _connection.Closed += async (m) =>
                {
                    if (this.ClosedCallback == null)
                    {
                        // Next(0, 5) yields 0 to 4, so the wait before restarting is 0, 1, 2, 3 or
                        // 4 seconds.
                        await Task.Delay(new Random().Next(0, 5) * 1000);
                        if (this._connection == connection)
                        {
                            await connection.StartAsync();
                            // A restarted connection must join the group again, with the same two
                            // ids sent as strings.
                            await connection.InvokeAsync("JoinGroup", _tenantId.ToString(), _eventSubscriptionId.ToString());
                        }
                    }
                    else
                    {
                        // When a ClosedCallback is set, it receives the close exception, which may
                        // be null, and no automatic restart happens.
                        this.ClosedCallback(m);
                    }
                };


                // The returned handle is kept so StopListening can unregister the handler.
                _messageEventHandler = _connection.On<VelnelinNowEventMessage>("noahnowmessagingevent", EventHandler);
                await _connection.StartAsync();

                await _connection.InvokeAsync("JoinGroup", _tenantId.ToString(), _eventSubscriptionId.ToString());
            }
        }


        /// <summary>
        /// Same steps as the parameterless overload, but passes the chosen transport to WithUrl; a
        /// call with no arguments binds to the parameterless overload.
        /// </summary>
        public async Task StartListening(HttpTransportType transportType = HttpTransportType.WebSockets)
        {
            if (this._connection == null)
            {
                _connection = new HubConnectionBuilder()
                    .WithUrl(_eventsBaseUrl + VelnelinNowRteRoute, transportType)
                    .ConfigureLogging(ConfigureLogging).Build();
                var connection = _connection;

                _connection.Closed += async (m) =>
                {
                    if (this.ClosedCallback == null)
                    {
                        await Task.Delay(new Random().Next(0, 5) * 1000);
                        if (this._connection == connection)
                        {
                            await connection.StartAsync();
                            await connection.InvokeAsync("JoinGroup", _tenantId.ToString(), _eventSubscriptionId.ToString());
                        }
                    }
                    else
                    {
                        this.ClosedCallback(m);
                    }
                };

                _messageEventHandler = _connection.On<VelnelinNowEventMessage>("noahnowmessagingevent", EventHandler);

                await _connection.StartAsync();

                await _connection.InvokeAsync("JoinGroup", _tenantId.ToString(), _eventSubscriptionId.ToString());
            }
        }


        public async Task StopListening()
        {
            // Requires a prior StartListening. LeaveGroup is sent only while connected, since
            // invoking over an inactive connection fails.
            if (_connection.State == HubConnectionState.Connected)
            {
                await _connection.InvokeAsync("LeaveGroup", _tenantId.ToString(),
                    _eventSubscriptionId.ToString());
            }



            if (this._messageEventHandler != null)
            {
                this._messageEventHandler.Dispose();
                this._messageEventHandler = null;
            }

            // The field is cleared before StopAsync, so the Closed handler raised by stopping sees
            // a different current connection and does not restart it.
            var connection = this._connection;

            this._connection = null;
            await connection.StopAsync();
        }

        /// <summary>
        /// Each message goes to EventCallback, or is written to the console as JSON when none is
        /// set.
        /// </summary>
        private void EventHandler(VelnelinNowEventMessage m)
        {
            if (this.EventCallback == null)
            {
                Console.WriteLine("message received but not handled: " + JsonConvert.SerializeObject(m));
            }
            else
            {
                this.EventCallback(m);
            }
        }

        /// <summary>
        /// Invoked while Build runs. A configure action from the first constructor takes
        /// precedence; otherwise the stored provider is added.
        /// </summary>
        private void ConfigureLogging(ILoggingBuilder logging)
        {
            if (_loggingBuilderConfigureAction != null)
            {
                _loggingBuilderConfigureAction?.Invoke(logging);
            }
            else
            {
                logging.AddProvider(_loggerProvider);
            }
        }



        /// <summary>
        /// Both callbacks are read on every event, so setting or replacing them while listening
        /// takes effect for the next message or close.
        /// </summary>
        public Action<VelnelinNowEventMessage> EventCallback { get => _callback; set => _callback = value; }
        public Action<Exception> ClosedCallback { get => _closedCallback; set => _closedCallback = value; }

    }
}
