using System.Runtime.CompilerServices;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Holds the process-wide lock used around NoahLicense creation.
    /// </summary>
    public class NoahLicenseLock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahLicenseLock()
        { }

        /// <summary>
        /// A static lock to assure that only one NoahLicense object is created at a time
        /// </summary>
        public static object NoahLicenseLockObject = new object();
    }
}
