/*
 * Keeps a process-wide two-way map between action Guids and integer legacy ids in two static
 * concurrent dictionaries. SetValues fills both together and Clear empties both together.
 */
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.App.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    /// <summary>
    /// Manage Action GUIDs and ids 
    /// </summary>
    class ActionLegacyIds
    {
        private static ConcurrentDictionary<int, Guid> guids = new ConcurrentDictionary<int, Guid>();
        private static ConcurrentDictionary<Guid, int> ids = new ConcurrentDictionary<Guid, int>();

        /// <summary>
        /// Clear the dictionaries of ids and guids
        /// </summary>
        public static void Clear()
        {
            guids.Clear();
            ids.Clear(); 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValues(Guid guid, int legacyId)
        {
            // Both directions are written on each call, so a later write for the same Guid or id
            // replaces the earlier entry in that dictionary.
            ids[guid] = legacyId;
            guids[legacyId] = guid;
        }
    }
}
