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
}
