/*
 * Holds one URL reservation read from the text netsh prints for "http show urlacl": the reserved
 * URL, a user and its Listen and Delegate flags. Parse fills these from one block of lines, each
 * value being the text after the line's first colon. A block without a Reserved URL line leaves
 * Url null, which ParseUrlReservations uses to drop it.
 */
using System;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    public class UrlReservation
    {
        private string url;

        private string user;

        private bool listen;

        private bool delgate;

        /// <summary>
        /// Private, so instances come only from Parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UrlReservation()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UrlReservation Parse(string text)
        {
            var reservation = new UrlReservation();
            // When a block lists several User lines, each overwrites the previous one, so only the
            // last user and its flags are kept.
            foreach (string line in text.Split('\n'))
            {
                // A line is taken by the first label it contains.
                if (line.Contains("Reserved URL"))
                {
                    reservation.Url = ParseUrl(line);
                }
                else if (line.Contains("User"))
                {
                    reservation.User = ParseUser(line);
                }
                else if (line.Contains("Listen"))
                {
                    reservation.Listen = ParseListen(line);
                }
                else if (line.Contains("Delegate"))
                {
                    reservation.Delegate = ParseDelegate(line);
                }
            }
            return reservation;
        }

        /// <summary>
        /// The text after the line's label and colon.
        /// </summary>
        private static string Value(string line)
        {
            return Regex.Match(line, @".+?:\s*(.*)$").Groups[1].Value.Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParseListen(string line)
        {
            // True only when the value begins with Yes in any case; any other or empty value is
            // false.
            return Value(line).StartsWith("Yes", StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParseDelegate(string line)
        {
            // Same rule as Listen.
            return Value(line).StartsWith("Yes", StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseUser(string line)
        {
            return Value(line);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseUrl(string line)
        {
            return Value(line);
        }

        /// <summary>
        /// Null until a Reserved URL line is parsed; after that the trimmed value, which may be
        /// empty.
        /// </summary>
        public string Url
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return url;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                url = value;
            }
        }

        public string User
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return user;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                user = value;
            }
        }

        public bool Listen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return listen;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                listen = value;
            }
        }

        public bool Delegate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return delgate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                delgate = value;
            }
        }
    }
}
