/*
 * Looks up a tenant's Noah4User records by legacy id, initials or login name, built by mapping the
 * tenant's UserAccount list, which is fetched page by page from the cloud API. A static dictionary
 * shared by all callers records only expiry times. Its keys are legacy ids and the string hashes
 * of initials and names, all in one int key space, and it is accessed under one lock. Each lookup
 * checks that dictionary first, but both of its branches end by fetching and mapping the full user
 * list again, which also refreshes every expiry.
 */
using AutoMapper;
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.App.Public.Model;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    class UserCacheItem
    {
        /// <summary>
        /// Only the expiry time is cached; the user itself is not kept, so an item just records
        /// when its key was last refreshed.
        /// </summary>
        public DateTime ExpiresAt;
    }

    class Users
    {
        /// <summary>
        /// Lifetime of each key in minutes, added to the current local time in SetValues.
        /// </summary>
        private static int cacheMinutes = 5;
        private static Dictionary<int, UserCacheItem> dstCacheUsers = new Dictionary<int, UserCacheItem>();
        private static object dstCacheUsersLock = new object();

        public static void Clear()
        {
            dstCacheUsers.Clear();
        }

        internal static async Task<Noah4User> GetDstUserByLegacyIdAsync(int legacyId, IMapper mapper,
            NoahCloudAppApiClient client, string tenantId)
        {
            bool isNeedRecache;

            lock (dstCacheUsersLock)
            {
                // All is true on an empty sequence, so a legacy id with no entry counts as needing
                // a refresh, as does one whose expiry has passed.
                isNeedRecache = dstCacheUsers.Where(x => x.Key == legacyId)
                    .All(x => x.Value.ExpiresAt <= DateTime.Now);
            }

            var values = isNeedRecache
                ? await GetFreshDstUsersAsync(mapper, client, tenantId)
                : await GetDstUsersAsync(mapper, client, tenantId);

            return values.Where(x => x.LegacyId == legacyId).FirstOrDefault();
        }

        internal static async Task<Noah4User> GetDstUserByInitialsAsync(string initials, IMapper mapper,
            NoahCloudAppApiClient client, string tenantId)
        {
            bool isNeedRecache;

            lock (dstCacheUsersLock)
            {
                // Initials are keyed by their string hash code, which can coincide with a legacy
                // id or with another string's hash.
                isNeedRecache = dstCacheUsers.Where(x => x.Key == initials.GetHashCode())
                    .All(x => x.Value.ExpiresAt <= DateTime.Now);
            }

            var values = isNeedRecache
                ? await GetFreshDstUsersAsync(mapper, client, tenantId)
                : await GetDstUsersAsync(mapper, client, tenantId);

            return values
                .Where(x => x.Initials == initials)
                .FirstOrDefault();
        }

        internal static async Task<Noah4User> GetDstUserByLoginNameAsync(string loginName, IMapper mapper,
            NoahCloudAppApiClient client, string tenantId)
        {
            bool isNeedRecache;

            lock (dstCacheUsersLock)
            {
                // The key is the hash of the name as given, while the match below ignores case, so
                // after caching "Admin" a lookup of "ADMIN" finds no entry and takes the refresh
                // branch.
                isNeedRecache = dstCacheUsers.Where(x => x.Key == loginName.GetHashCode())
                    .All(x => x.Value.ExpiresAt <= DateTime.Now);
            }

            var values = isNeedRecache
                ? await GetFreshDstUsersAsync(mapper, client, tenantId)
                : await GetDstUsersAsync(mapper, client, tenantId);

            // Login names match whatever their case.
            return values
                .Where(x => x.Name.ToUpper() == loginName.ToUpper())
                .FirstOrDefault();
        }

        internal static async Task<Noah4User[]> GetDstUsersAsync(IMapper mapper, NoahCloudAppApiClient client, string tenantId)
        {
            bool recacheNeeded;

            lock (dstCacheUsersLock)
            {
                // A single expired key empties the whole dictionary before the list is fetched,
                // and the fetch then fills it again.
                recacheNeeded = dstCacheUsers.Count(x => x.Value.ExpiresAt <= DateTime.Now) != 0;

                if (recacheNeeded)
                    dstCacheUsers.Clear();
            }

            return await GetFreshDstUsersAsync(mapper, client, tenantId);
        }

        private static async Task<UserAccount[]> GetSrcUsersAsync(NoahCloudAppApiClient client, string tenantId)
        {
            // The first page asks for up to 1000 users at offset 0, with the four string filters
            // empty.
            var collection = await client.GetUsersFilteredAsync(tenantId, "", "", "", "", 1000, 0);

            if (collection.Items.Count < collection.TotalCount)
            {
                int limit = 1000, offset = 0;
                var result = new List<UserAccount>();

                result.AddRange(collection.Items);
                // Pages are read until the count reaches TotalCount as reported by the latest
                // page; with 2500 users, requests at offsets 1000 and 2000 bring the total to
                // 2500.
                while (result.Count < collection.TotalCount)
                {
                    offset += limit;
                    collection = await client.GetUsersFilteredAsync(tenantId, "", "", "", "", limit, offset);
                    result.AddRange(collection.Items);
                }

                return result.ToArray();
            }
            else
                return collection.Items.ToArray();
        }

        private static async Task<Noah4User[]> GetFreshDstUsersAsync(IMapper mapper, NoahCloudAppApiClient client, string tenantId)
        {
            var result = new List<Noah4User>();

            foreach (var srcUser in await GetSrcUsersAsync(client, tenantId))
            {
                Noah4User dstUser = mapper.Map<Noah4User>(srcUser);

                // The lock is taken per user, so other callers can see the dictionary partly
                // refreshed between users.
                lock (dstCacheUsersLock)
                    SetValues(dstUser);
                result.Add(dstUser);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Each key is removed and then set, so a key that is already present is overwritten.
        /// Null parts of the user are skipped.
        /// </summary>
        internal static void SetValues(Noah4User dstUser)
        {
            // One timestamp is shared by all three keys so they expire together; a call at 10:00
            // sets each to 10:05.
            DateTime now = DateTime.Now;

            if (dstUser.LegacyId != null)
                dstCacheUsers.Remove(dstUser.LegacyId.Value);
            if (dstUser.Initials != null)
                dstCacheUsers.Remove(dstUser.Initials.GetHashCode());
            if (dstUser.Name != null)
                dstCacheUsers.Remove(dstUser.Name.GetHashCode());
            if (dstUser.LegacyId != null)
                dstCacheUsers[dstUser.LegacyId.Value] =
                    new UserCacheItem
                    {
                        ExpiresAt = now.AddMinutes(cacheMinutes)
                    };
            if (dstUser.Initials != null)
                dstCacheUsers[dstUser.Initials.GetHashCode()] =
                    new UserCacheItem
                    {
                        ExpiresAt = now.AddMinutes(cacheMinutes)
                    };
            if (dstUser.Name != null)
                dstCacheUsers[dstUser.Name.GetHashCode()] =
                    new UserCacheItem
                    {
                        ExpiresAt = now.AddMinutes(cacheMinutes)
                    };
        }
    }
}
