/*
 * Keeps a process-wide two-way map between legacy integer ids and Guids in two static concurrent
 * dictionaries, written together by SetValues and emptied together by Clear.
 */
using System;
using System.Collections.Concurrent;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    class SessionLegacyIds
    {
        private static ConcurrentDictionary<int, Guid> guids = new ConcurrentDictionary<int, Guid>();
        private static ConcurrentDictionary<Guid, int> ids = new ConcurrentDictionary<Guid, int>();

        public static void Clear()
        {
            guids.Clear();
            ids.Clear();
        }

        internal static void SetValues(Guid guid, int legacyId)
        {
            // Setting (g1, 5) and then (g2, 5) maps 5 to g2, while ids keeps both g1 and g2 mapped
            // to 5.
            guids.AddOrUpdate(legacyId, guid, (_, __) => guid);
            ids.AddOrUpdate(guid, legacyId, (_, __) => legacyId);
        }
    }
}
