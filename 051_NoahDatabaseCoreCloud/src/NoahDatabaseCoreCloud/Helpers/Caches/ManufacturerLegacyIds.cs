/*
 * Caches a two-way map between manufacturer Guids and integer legacy ids in two static concurrent
 * dictionaries. GetGuidByLegacyIdAsync reads the id-to-Guid side first and asks the cloud client
 * only on a miss, storing both directions when a manufacturer comes back. SetValues fills the map
 * directly, and Clear empties it.
 */
using Velnelin.Cloud.App.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Velnelin.Cloud.App.ApiClient;
using System.Runtime.CompilerServices;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    /// <summary>
    /// Manage manufacturer Guids and Ids 
    /// </summary>
    class ManufacturerLegacyIds        
    {
        private static ConcurrentDictionary<int, Guid> guids = new ConcurrentDictionary<int, Guid>();
        private static ConcurrentDictionary<Guid, int> ids = new ConcurrentDictionary<Guid, int>();

        /// <summary>
        /// Clear both concurrent dictionaries.
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear()
        {
            guids.Clear();
            ids.Clear(); 
        }

        /// <summary>
        /// Gives the manufacturer guid from the legacy Id. 
        /// </summary>
        /// <param name="legacyId"></param>
        /// <param name="client"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<Guid> GetGuidByLegacyIdAsync(int legacyId, NoahCloudAppApiClient client, string tenantId)
        {
            // A hit returns at once without any call to the client.
            if (!guids.TryGetValue(legacyId, out Guid guidVal))
            {
                var mfgr = await client.GetManufacturerByMasterId(tenantId, legacyId);
                if (mfgr != null)
                {
                    guids[legacyId] = mfgr.Id;
                    ids[mfgr.Id] = legacyId;
                    guidVal = mfgr.Id;
                }
                else
                {
                    // When no manufacturer is found, the default Guid is returned and nothing is
                    // cached, so the next call for the same id asks the client again.
                    guidVal = new Guid();
                }
            }
            return guidVal;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValues(Guid guid, int legacyId)
        {
            ids[guid] = legacyId;
            guids[legacyId] = guid;
        }

    }
}
