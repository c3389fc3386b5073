using System.Collections.Generic;
using NoahDataObjects;
using NoahLib;
using NoahServerLib;

namespace NoahServerPublic.Managers
{
    /// <summary>
    /// The data each registered service app asks for, by module id.
    /// </summary>
    public class ServiceAppManager
    {
        private static ServiceAppManager instance;
        private static readonly object instanceLock = new object();
        private readonly Dictionary<int, AppDataRequirements> serviceApps = new Dictionary<int, AppDataRequirements>();

        public static ServiceAppManager Instance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                    instance = new ServiceAppManager();
                return instance;
            }
        }

        /// <summary>
        /// Stores the app's requirements; returns false when they equal the ones already stored.
        /// </summary>
        public bool InsertOrUpdateServiceApp(int moduleId, AppDataRequirements appDataRequirements)
        {
            lock (serviceApps)
            {
                AppDataRequirements stored;
                if (serviceApps.TryGetValue(moduleId, out stored) && CommonFuncs.IsEqual(stored, appDataRequirements))
                    return false;
                serviceApps[moduleId] = appDataRequirements;
            }
            LogHandler.LogInfo("Service app " + moduleId + " data requirements stored");
            return true;
        }
    }
}
