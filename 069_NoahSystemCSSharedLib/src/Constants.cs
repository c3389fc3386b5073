using System.Runtime.CompilerServices;
namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// PatientColumns is readonly, so it can only be assigned in a constructor.
    /// </summary>
    public class Constants
    {
		public readonly string[] PatientColumns;
    }

    /// <summary>
    /// Module IDs of the system's own services. As for every module, the upper 16 bits hold the
    /// manufacturer (1, the system itself) and the lower 16 bits the module.
    /// </summary>
    public static class NoahModuleID
    {
        public const int NoahServices = 0x10001;
        public const int NIRS = 0x10002;
        public const int UpdateService = 0x10003;
        public const int NoahRouter = 0x10004;
        public const int TerminologyWebService = 0x10005;
    }
}
