using NoahSystemCS_SharedLib;
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.App.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using AutoMapper;
using Velnelin.Cloud.Common.Public.Model;
using NoahDatabaseCoreCloud.Helpers;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    /// <summary>
    /// Cache patient search results temporarily.
    /// </summary>
    class PatientsSearchCacheItem
    {
        public DateTime ExpiresAt;
    }

    /// <summary>
    /// Search for a patient.
    /// </summary>
    class PatientsSearch   
    {
        private static int cacheSeconds = 10;
        
        private static ConcurrentBag<PatientsSearchCacheItem> cachedResults = new ConcurrentBag<PatientsSearchCacheItem>();
      
        public static void Clear()
        {
            cachedResults = new ConcurrentBag<PatientsSearchCacheItem>(); 
        }

        /// <summary>
        /// Search for patients. Searching is not supported yet; the result is always null.
        /// </summary>
        /// <param name="searchTerms"></param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<Noah4Patient[]> SearchPatientsAsync(Noah4GetPatients searchTerms, NoahCloudAppApiClient client, string tenantId)
        {

            return null;
        }        


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValues(Noah4GetPatients searchTerms, Noah4Patient[] result)
        {            
            
        }
    }
}
