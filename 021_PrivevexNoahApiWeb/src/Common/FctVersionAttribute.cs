using System;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// The API version a function of the public API first appeared in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class)]
    public class FctVersionAttribute : Attribute
    {
        public string Version { get; set; }
    }

    /// <summary>
    /// Request headers the API adds for the layers behind it: the calling web app's version and
    /// the API version the caller asked for.
    /// </summary>
    public static class FrameworkConstants
    {
        public const string AppVersionContextKey = "AppVersion";
        public const string RHVersionContextKey = "remoteHostAPIVersion";
    }

    public static class Constants
    {
        /// <summary>
        /// The application name calls through the public API run under.
        /// </summary>
        public const string AppNameManagementAPI = "ManagementAPI";
    }
}
