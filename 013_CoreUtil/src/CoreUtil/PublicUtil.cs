using System;
using System.Linq;
using Privevex.Noah.Public.Model;

namespace CoreUtil
{
    /// <summary>
    /// The version check of the remote host's public API: each call names the API version its
    /// caller was written for, and only the versions this host serves are answered.
    /// </summary>
    public static class PublicUtil
    {
        /// <summary>
        /// The API versions served, 1.0 to 1.7 (the versions the API's functions are tagged with).
        /// </summary>
        public static readonly Version[] SupportedWebAPIVersions = Enumerable.Range(0, 8).Select(minor => new Version(1, minor)).ToArray();

        public static IdentityContext CheckVersionGetContext(Version version, IdentityContext context, string callingFct)
        {
            CheckVersion(version, callingFct);
            return context;
        }

        /// <summary>
        /// Throws NotSupportedException for a version not served; only major and minor count.
        /// </summary>
        public static void CheckVersion(Version version, string callingFct)
        {
            if (!SupportedWebAPIVersions.Any(v => v.Major == version.Major && v.Minor == version.Minor))
            {
                throw new NotSupportedException(String.Format("{0}: API version {1} is not supported", callingFct, version));
            }
        }

        public static void CheckVersion(Version version, Guid remoteHostID, string callingFct)
        {
            CheckVersion(version, String.Format("{0} (remote host {1})", callingFct, remoteHostID));
        }
    }
}
