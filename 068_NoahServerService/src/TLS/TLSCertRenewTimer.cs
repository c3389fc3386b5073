/*
 * Periodically checks the server certificate's expiry held in
 * TLSCertificate.SrvCertNotAfterDateUTC. When that expiry is unknown or inside the renewal window,
 * it regenerates the server certificate, rebinds it to both ports and writes the new expiry back
 * to that shared value. The timer starts itself in its constructor and keeps firing on each
 * interval until it is stopped.
 */
using CoreUtil;
using System;
using System.IO;
using System.Timers;

namespace NoahServerService.TLS
{
    internal class TLSCertRenewTimer : Timer
    {
        private int srvCertRenewBeforeExpireDays;
        private string rootSubjectName;
        private string rootFilename;
        private string rootPassphraseFilename;
        private string srvSubjectName;
        private string srvCertFilename;
        private string srvCertPassphraseFilename;
        private ushort restPortNumber;
        private ushort signalRPortNumber;
        private int intervalMs;

        /// <summary>
        /// The Elapsed handler runs on a thread-pool thread, so renewal work does not block whoever
        /// created the timer.
        /// </summary>
        public TLSCertRenewTimer(int srvCertRenewBeforeExpireDays, string rootSubjectName, string rootFilename, string rootPassphraseFilename,
                                 string srvSubjectName, string srvCertFilename, string srvCertPassphraseFilename,
                                 ushort restPortNumber, ushort signalRPortNumber, int intervalMs)
        {
            this.srvCertRenewBeforeExpireDays = srvCertRenewBeforeExpireDays;

            this.rootSubjectName = rootSubjectName;
            this.rootFilename = rootFilename;
            this.rootPassphraseFilename = rootPassphraseFilename;
            this.srvSubjectName = srvSubjectName;
            this.srvCertFilename = srvCertFilename;
            this.srvCertPassphraseFilename = srvCertPassphraseFilename;
            this.restPortNumber = restPortNumber;
            this.signalRPortNumber = signalRPortNumber;
            this.intervalMs = intervalMs;

            base.Interval = intervalMs;
            base.Elapsed += RenewalTimer_Elapsed;
            base.Start();
        }

        internal void RenewalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Example: a certificate issued on day 0 expires on day 60; with a 20-day window, now
            // + 20 reaches that date on day 40, so renewal runs from day 40 onward. A null expiry,
            // left when a binding failed, triggers renewal on every tick.
            DateTime? notBeforeDateUTC = TLSCertificate.SrvCertNotAfterDateUTC;
            if (notBeforeDateUTC == null || DateTime.UtcNow.AddDays(srvCertRenewBeforeExpireDays) >= (DateTime)notBeforeDateUTC)
            {
                // forceCreate true regenerates the server certificate even though its file exists;
                // the root is reused when its file still opens.
                TLSCertificate.CheckOrCreateCerts(rootSubjectName, rootFilename, rootPassphraseFilename,
                                                  srvSubjectName, srvCertFilename, srvCertPassphraseFilename,
                                                  true);
                GetNotAfterDateOfCurrent();
                Logger.V(Logger.FAST1, GetType().Name + "::RenewalTimer_Elapsed(): RE-Initialized TLS certificates (subject=" + srvSubjectName + ")");
            }
            else
            {
                Logger.V(Logger.FAST1, GetType().Name + "::RenewalTimer_Elapsed(): Server certificate still valid UntilUTC=" + notBeforeDateUTC);
            }
        }

        /// <summary>
        /// Ensures URL reservations for both ports, then reinstalls and rebinds the new server
        /// certificate on each. The shared expiry takes the first port's date only when the second
        /// binding also produced one, so a failure on either port leaves it null and the next tick
        /// retries.
        /// </summary>
        private void GetNotAfterDateOfCurrent()
        {
            var binder = new UrlValidator();
            binder.VerifyPortIsBound(restPortNumber);
            binder.VerifyPortIsBound(signalRPortNumber);

            // The same certs folder that TLSCertificate uses, so the files written by
            // CheckOrCreateCerts are the ones installed here.
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "certs");
            var sslbinder = new SslUrlValidator();
            sslbinder.ApplyPrivCAServerCert(srvSubjectName, folderPath + "\\" + srvCertFilename, folderPath + "\\" + srvCertPassphraseFilename, restPortNumber, out var notAfterDateUTC);
            sslbinder.ApplyPrivCAServerCert(srvSubjectName, folderPath + "\\" + srvCertFilename, folderPath + "\\" + srvCertPassphraseFilename, signalRPortNumber, out var notAfterDateUTC2);

            TLSCertificate.SrvCertNotAfterDateUTC = notAfterDateUTC2 == null ? (DateTime?)null : notAfterDateUTC;
        }
    }
}
