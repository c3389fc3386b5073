using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CoreUtil;
using NoahLib;
using NoahServerPublic;

namespace NoahServerCore
{
    public enum InitializedStateEnum
    {
        NotInitialized,
        Starting,
        Started
    }

    // Raised when the server is about to close.
    public delegate void ServerIsClosingHandler();

    // What the data manager reports (database-layer notifications) to its listeners.
    public delegate void DataManagerEvent(EventArgs eventArgs);

    public partial class ServerManager
    {
        /// <summary>
        /// Loads the database plug-in and the activity-log plug-in named in the server settings.
        /// </summary>
        private bool LoadNoahDataManagerInterface()
        {
            if (noahDataManager != null)
            {
                return true;
            }

            var dataManager = new NoahDataManager();
            if (!dataManager.Connect())
            {
                NConsole.WriteLine("The database interface could not be loaded (ManagedDatabaseInterface: '" + ServerSettings.Instance.ManagedDatabaseInterface + "').");
                dataManager.Dispose();
                return false;
            }

            noahDataManager = dataManager;
            // What the database layer reports it wrote is announced to the clients.
            noahDataManager.DataManagerEvent += e => notificationManager?.NotifyDatabaseLayerChange(((DatabaseNotificationEventArgs)e).Notification);
            return true;
        }

        /// <summary>
        /// Says why the server will not serve clients: a licence that was not accepted leaves the
        /// managers unloaded.
        /// </summary>
        private void CheckStartupConditions()
        {
            if (connectionManager == null)
            {
                NConsole.WriteLine("The licence was not accepted (status " + licenseManager.LicenseStatus + "): the server's managers are not started.");
            }

            if (ServerSettings.Instance.HIPAALogEnabled && noahDataManager.HIPAALog == null)
            {
                LogHandler.LogWarning("The activity log is enabled but no activity-log interface is loaded: " + ServerSettings.Instance.HIPAALogInterface);
            }
        }

        // The server's data folder (schemas, settings backups) must exist.
        private void CheckConfigFile()
        {
            Directory.CreateDirectory(ConfigFile.Values.DataFolder);
        }

        private static bool IsOasInstallation()
        {
            return NoahServerServiceRestarter.IsOasInstallation();
        }

        /// <summary>
        /// The server's location as the mobile configuration holds it (its cloud location), taken
        /// now.
        /// </summary>
        private NoahDataObjects.GeoLocation GetLocationForcibly()
        {
            return new NoahDataObjects.GeoLocation
            {
                CloudLocation = NoahEngineDataManager.LoadMobileCnf().CloudLocation,
                AcquiredTimeUtc = DateTime.UtcNow
            };
        }

        /// <summary>
        /// The code that accepts the published data-processing agreement: the SHA-256 of its document
        /// (hex); null while no agreement is published.
        /// </summary>
        private static string AcceptDataProcessingCode
        {
            get
            {
                var agreement = NoahServerLib.DataProcessingAgreement.GetDataProcessingAgreement();
                if (agreement == null)
                {
                    return null;
                }

                using (var sha = SHA256.Create())
                {
                    return string.Concat(sha.ComputeHash(agreement.TheDocument).Select(b => b.ToString("x2")));
                }
            }
        }
    }
}
