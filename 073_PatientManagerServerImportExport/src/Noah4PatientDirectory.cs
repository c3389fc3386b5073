/*
 * Adds four plain settable properties to Noah4Patient: offset, ImportOption, forcedid and
 * ForceUseThisPatientNo.
 */
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport {
  public class Noah4PatientDirectory : Noah4Patient {
    public long offset { get; set; }
    public NativeImportOptions ImportOption { get; set; }
    public int forcedid { get; set; }
    public bool ForceUseThisPatientNo { get; set; }
  }
}
