using System;
using System.ServiceModel;
using System.Threading;
using log4net;
using NoahWebIntegration.NoahBusinessSystemSide;

namespace NoahWeb
{
    /// <summary>
    /// Sends export messages to the business system's web service (DataFromNoah) at the address the export
    /// settings name. While the business system has halted it, nothing is sent.
    /// </summary>
    public class WebTransmitter : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WebTransmitter));
        private readonly ChannelFactory<INoahBusinessIntegrationWebOtherSideInterface> factory;
        private int messageId;

        public WebTransmitter(string url)
        {
            factory = new ChannelFactory<INoahBusinessIntegrationWebOtherSideInterface>(new BasicHttpBinding(), new EndpointAddress(url));
        }

        public bool Halted { get; set; }

        public int TransmitErrors { get; private set; }

        /// <summary>
        /// False when halted or when the business system could not take the message.
        /// </summary>
        public bool Send(string noahLocation, string noahUser, string businessSystemUser, string data)
        {
            if (Halted)
            {
                return false;
            }
            INoahBusinessIntegrationWebOtherSideInterface channel = factory.CreateChannel();
            try
            {
                channel.DataFromNoah(noahLocation, noahUser, businessSystemUser, Interlocked.Increment(ref messageId), data);
                ((ICommunicationObject)channel).Close();
                return true;
            }
            catch (Exception e)
            {
                ((ICommunicationObject)channel).Abort();
                TransmitErrors++;
                log.ErrorFormat("Transmit to {0} failed: {1}", factory.Endpoint.Address, e.Message);
                return false;
            }
        }

        public void Dispose()
        {
            factory.Abort();
        }
    }
}
