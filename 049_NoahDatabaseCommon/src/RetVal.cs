/*
 * Lists five migration outcomes numbered 0 to 4, with Ok at 2, not 0.
 */
namespace NoahDatabaseCommon
{
    public enum RetVal
    {
        NotEnoughSpaceTargetDisk = 0,
        SourceDatabaseBiggerThanTarget = 1,
        Ok = 2,
        Cancel = 3,
        NotAllDataMigratedWithSuccess = 4
    }
}
