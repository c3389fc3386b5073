using NoahSystemCS_SharedLib;
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.App.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using AutoMapper;
using Velnelin.Cloud.Common.Public.Model;
using NoahDatabaseCoreCloud.Helpers;
using Velnelin.Cloud.App.Public.Model.AdvancedSearch;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    /// <summary>
    /// Cache patient search results temporarily.
    /// </summary>
    class PatientsSearchCacheItem
    {
        /// <summary>
        /// Entries past this time are ignored by lookups and dropped on the next SetValues.
        /// </summary>
        public DateTime ExpiresAt;
        /// <summary>
        /// May be null. A search with no text is cached under null and matches only another null
        /// search.
        /// </summary>
        public string SearchText;
        /// <summary>
        /// The same array instance is handed to every cache hit, so changing it changes later
        /// answers.
        /// </summary>
        public Noah4Patient[] Result;
    }

    /// <summary>
    /// Search for a patient.
    /// </summary>
    class PatientsSearch   
    {
        /// <summary>
        /// An entry answers repeat searches for 10 seconds. Stored at T, it is used until T+10s.
        /// </summary>
        private static int cacheSeconds = 10;
        
        private static ConcurrentBag<PatientsSearchCacheItem> cachedResults = new ConcurrentBag<PatientsSearchCacheItem>();
      
        public static void Clear()
        {
            // Swaps in a new bag rather than clearing it. A search already holding the old bag
            // still finishes against it.
            cachedResults = new ConcurrentBag<PatientsSearchCacheItem>(); 
        }

        /// <summary>
        /// Search for patients: all that the cloud's search finds for the search string of the terms
        /// (every word begins the first, middle or last name; none: all patients). The same search
        /// within cacheSeconds is answered from the cache.
        /// </summary>
        /// <param name="searchTerms"></param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static async Task<Noah4Patient[]> SearchPatientsAsync(Noah4GetPatients searchTerms, NoahCloudAppApiClient client, string tenantId)
        {
            string text = searchTerms.Search == null ? null : searchTerms.Search.SearchString;
            // The text is matched by exact, case-sensitive string equality. Expired entries are
            // never returned, even if still in the bag.
            PatientsSearchCacheItem cached = cachedResults.FirstOrDefault(item => item.SearchText == text && item.ExpiresAt > DateTime.Now);
            if (cached != null)
                return cached.Result;
            var input = new AdvancedSearchInput { SearchText = text };
            // Reads every page of the advanced search, so a null text can pull the whole patient
            // list.
            var patients = await CloudDataManager.ReadAllAsync<Patient>(async (skip, take) => await client.PatientsPostAdvancedSearchPagedAsync(skip, take, input, tenantId));
            Noah4Patient[] result = patients.Select(p => CloudDataManager.Mapper.Map<Noah4Patient>(p)).ToArray();
            // Caches only after mapping has succeeded, so a failed search leaves no entry.
            SetValues(searchTerms, result);
            return result;
        }        


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValues(Noah4GetPatients searchTerms, Noah4Patient[] result)
        {            
            string text = searchTerms.Search == null ? null : searchTerms.Search.SearchString;
            // Rebuilds the bag without expired entries and without older results for this text, so
            // each text has at most one live entry.
            cachedResults = new ConcurrentBag<PatientsSearchCacheItem>(cachedResults.Where(item => item.SearchText != text && item.ExpiresAt > DateTime.Now));
            cachedResults.Add(new PatientsSearchCacheItem { ExpiresAt = DateTime.Now.AddSeconds(cacheSeconds), SearchText = text, Result = result });
        }
    }
}
