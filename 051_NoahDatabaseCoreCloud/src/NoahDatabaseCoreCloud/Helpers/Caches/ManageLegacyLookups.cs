/*
 * Empties the patient, action and manufacturer id maps and the cached patient search results in
 * one call.
 */
using System.Runtime.CompilerServices;

namespace NoahDatabaseCoreCloud.Helpers.Caches
{
    class ManageLegacyLookups        
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Clear()
        {
            PatientLegacyIds.Clear();
            PatientsSearch.Clear();        
            ActionLegacyIds.Clear();
            ManufacturerLegacyIds.Clear(); 
        }        
    }
}
