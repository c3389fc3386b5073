using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.ServiceModel;
using System.Threading;
using RemotingTwoWay.App.Globals;

namespace NoahDownLoader
{
    /// <summary>
    /// Hosts the Noah download
    /// </summary>
    public class ServerHost : ServerHostBase
    {

        private Thread noahDownloadServerThread;
        private NoahDownloadServer noahDownloadServer;

        public ServerHost()
        {
            //create the NOAH Download server
            noahDownloadServer = new NoahDownloadServer();

            //expose it thru out the application for clients to connect
            try
            {
                // The WCF host is opened only when the server type implements the named interface;
                // any failure while opening is swallowed, so the remoting and HTTP paths keep
                // working without WCF.
                if (noahDownloadServer.GetType().GetInterface("ISukubaWebUpdateInterface") != null)
                {
                    var host = new ServiceHost(noahDownloadServer);
                    host.Open();
                }
            }
            catch (Exception)
            {
            }

            //Thread the noah downloadd in a seperate thread allowing the clients to conenct direclty.
            noahDownloadServerThread = new Thread(noahDownloadServer.Start);
            noahDownloadServer.RunService = true;
            // Start runs on its own thread so the constructor returns and the service reports
            // started while the download loop keeps running.
            noahDownloadServerThread.Start();
        }

        #region Event Log

        public void WriteEventToWindowsLog(string strMyApp, string strEvent)
        {
        }



        #endregion

        /// <summary>
        /// timeOut as a time span ("hh:mm:ss"); defaultTimeSpan when it is missing or not one.
        /// </summary>
        public static TimeSpan GetTimeSpan(string timeOut, TimeSpan defaultTimeSpan)
        {
            TimeSpan timeSpan;
            return TimeSpan.TryParse(timeOut, out timeSpan) ? timeSpan : defaultTimeSpan;
        }

        /// <summary>
        /// Stops the download server's thread, its http server and its remoting channel.
        /// </summary>
        public void StopService()
        {
            noahDownloadServer.RunService = false;
            noahDownloadServer.StopLocalHttpServer();
            RemotingServices.Disconnect(noahDownloadServer);
            IChannel channel = ChannelServices.GetChannel(Constants.RemotingChannelName);
            if (channel != null)
            {
                ChannelServices.UnregisterChannel(channel);
            }
            noahDownloadServerThread.Join();
            Dispose();
        }
    }

    public class ServerHostBase : IDisposable
    {
        /// <summary>
        /// The mutex and the hosting flag are static, so they are shared by every host in the
        /// process.
        /// </summary>
        private static Mutex serverHostMutex;
        private static bool serverHosting;

        protected static bool AcquireMutex()
        {
            return true;
        }

        protected static void ReleaseMutex()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
