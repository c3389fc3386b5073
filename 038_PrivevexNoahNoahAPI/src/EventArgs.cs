/*
 * Carries one NoahEvent to the delegate given to NoahExtensionConnect.
 */
using Privevex.Noah;
using System;

namespace Privevex.Noah.NoahAPI
{
    public class EventArgs
    {
        /// <summary>
        /// NoahAPI builds a new instance around each client event it forwards.
        /// </summary>
        public NoahEvent NoahEvent;


    }
}
