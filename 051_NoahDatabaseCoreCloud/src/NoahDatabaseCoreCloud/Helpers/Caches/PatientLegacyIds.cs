using Velnelin.Cloud.App.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Velnelin.Cloud.App.ApiClient;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    /// <summary>
    /// Manage patient Guids and Ids 
    /// </summary>
    class PatientLegacyIds
    {
        /// <summary>
        /// Legacy patient id to patient GUID. It is process-wide and emptied only by Clear.
        /// </summary>
        private static ConcurrentDictionary<int, Guid> guids = new ConcurrentDictionary<int, Guid>();
        private static ConcurrentDictionary<Guid, int> ids = new ConcurrentDictionary<Guid, int>();

        /// <summary>
        /// Clear the dictionary of ids and GUids. 
        /// </summary>
        public static void Clear()
        {
            guids.Clear();
            ids.Clear(); 
        }

        /// <summary>
        /// Get the Patient Guid from the Patient's legacy ID 
        /// </summary>
        /// <param name="legacyId"></param>
        /// <param name="client"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        internal static async Task<Guid> GetGuidByLegacyIdAsync(int legacyId, NoahCloudAppApiClient client, string tenantId)
        {
            // Only a miss calls the cloud. A hit needs neither client nor tenantId.
            if (!guids.TryGetValue(legacyId, out Guid guidVal))
            {
                // The cache is keyed by legacy id alone, not by tenant.
                var patient = await client.GetPatientByLegacyId(tenantId, legacyId);
                if (patient != null)
                {
                    // The forward and reverse entries are written together, so later id-to-GUID
                    // and GUID-to-id lookups agree.
                    guids[legacyId] = patient.PatientGuid;
                    ids[patient.PatientGuid] = legacyId;
                    guidVal = patient.PatientGuid;
                }
                else
                {
                    // An unknown patient returns new Guid() and is not stored, so the next call
                    // retries the lookup.
                    guidVal = new Guid();
                }
            }
            return guidVal;
        }


        /// <summary>
        /// Overwrites both directions. An earlier id mapped to this GUID keeps its stale forward
        /// entry.
        /// </summary>
        internal static void SetValues(Guid guid, int legacyId)
        {
            ids[guid] = legacyId;
            guids[legacyId] = guid;
        }

    }
}
