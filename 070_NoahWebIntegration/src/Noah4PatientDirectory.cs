/*
 * Extends the shared patient type with a long offset, an import option, a forced id and a flag to
 * keep the patient number.
 */
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;
using NoahWebIntegration;

namespace NoahWebIntegration
{
    public class Noah4PatientDirectory : Noah4Patient
    {
        public long offset { get; set; } = 0;
        public NativeImportOptions ImportOption { get; set; } = null;
        public int forcedid { get; set; } = 0;
        public bool ForceUseThisPatientNo { get; set; } = true;
    }
}
