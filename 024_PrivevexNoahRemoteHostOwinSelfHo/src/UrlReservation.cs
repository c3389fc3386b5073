using System;
using System.Security.Principal;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// One URL reservation from the network shell output. The constructor is private, so instances
    /// come only from Parse.
    /// </summary>
    public class UrlReservation
    {
        private string url;

        private string user;

        private bool listen;

        /// <summary>
        /// The field is spelled as it stands and backs the Delegate property.
        /// </summary>
        private bool delgate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private UrlReservation()
        {
        }

        /// <summary>
        /// Builds a reservation from one block of text. Each private helper reads a single line of
        /// that block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UrlReservation Parse(string text)
        {
            return null;
        }

        /// <summary>
        /// Reads whether the listen right is granted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParseListen(string line)
        {
            return true;
        }

        /// <summary>
        /// Reads whether the delegate right is granted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParseDelegate(string line)
        {
            return true;
        }

        /// <summary>
        /// Reads the account name that the reservation applies to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseUser(string line)
        {
            return null;
        }

        /// <summary>
        /// Reads the reserved URL prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseUrl(string line)
        {
            return null;
        }

        /// <summary>
        /// The prefix exactly as the shell reports it, which IsReserved matches against a port.
        /// </summary>
        public string Url
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        public string User
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        public bool Listen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        public bool Delegate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }
    }
}
