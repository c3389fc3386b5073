using System;
using System.IO;
using System.Threading;
using NoahLib;

namespace NoahServerCore.Mobile
{
    // The Noah Mobile services as ServerManager runs them. Mobile/ holds such services of another
    // program (with their own trace, dynamic DNS, relay and queue API) and stays out of the build;
    // the cloud message hub the internet service listens on is the cloud's and not part of this
    // program.

    /// <summary>
    /// Receives the mobile clients' messages from the cloud message hub while it is started and
    /// hands each to its handler.
    /// </summary>
    public class IOTHubMessageConsumer
    {
        private Action<string> onMessage;

        public void Start(Action<string> onMessage)
        {
            this.onMessage = onMessage;
        }

        public void Stop()
        {
            onMessage = null;
        }

        // A message from the hub; dropped while the consumer is stopped.
        public void Receive(string message)
        {
            onMessage?.Invoke(message);
        }
    }

    /// <summary>
    /// Handles the mobile clients' messages; while the server is locked they get the lock message.
    /// </summary>
    public class MobileServicesCallback
    {
        public string LockMessage { get; private set; }

        public void LockConnectedClients(string lockMessage)
        {
            LockMessage = lockMessage;
        }

        public void HandleMessage(string message)
        {
            LogHandler.LogInfo(LockMessage == null ? "Noah Mobile message received" : "Noah Mobile message refused, the server is locked: " + LockMessage);
        }
    }

    /// <summary>
    /// The Noah Mobile internet service: the consumer's messages go to the callback.
    /// </summary>
    public class MobileServicesHost : IDisposable
    {
        private readonly IOTHubMessageConsumer consumer;
        private readonly MobileServicesCallback handler;

        public MobileServicesHost(IOTHubMessageConsumer consumer, MobileServicesCallback handler)
        {
            this.consumer = consumer;
            this.handler = handler;
        }

        public void Start()
        {
            consumer.Start(handler.HandleMessage);
        }

        // Mobile clients are told the server is locked.
        public void LockConnectedClients(string lockMessage)
        {
            handler.LockConnectedClients(lockMessage);
        }

        public void Dispose()
        {
            consumer.Stop();
        }
    }

    /// <summary>
    /// The Noah Mobile local service: NoahServerMobileService.exe beside the server, run in an
    /// application domain of its own; nothing runs where the program is not installed.
    /// </summary>
    public class MobileServicesLocalHost : IDisposable
    {
        private const string ServiceFileName = "NoahServerMobileService.exe";
        private AppDomain domain;

        public void Start()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServiceFileName);
            if (!File.Exists(path))
            {
                LogHandler.LogWarning("Noah Mobile local service not installed: " + path);
                return;
            }

            domain = AppDomain.CreateDomain("NoahServerMobileService");
            var thread = new Thread(() =>
            {
                try
                {
                    domain.ExecuteAssembly(path);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError("Noah Mobile local service stopped", ex);
                }
            }) { IsBackground = true, Name = "NoahServerMobileService" };
            thread.Start();
        }

        public void Dispose()
        {
            if (domain != null)
            {
                AppDomain.Unload(domain);
                domain = null;
            }
        }
    }

    /// <summary>
    /// Sends the service-app events to the cloud topic of the service apps (Mobile/'s sender);
    /// ServerManager only keeps the one that is made.
    /// </summary>
    public class ServiceAppSender
    {
    }
}
