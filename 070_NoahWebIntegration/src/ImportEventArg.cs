/*
 * Event arguments that carry one Noah4SystemCommand to handlers.
 */
using System;

using NoahSystemCS_SharedLib;

namespace NoahWebIntegration
{
    public class ImportEventArg : EventArgs
    {
        public Noah4SystemCommand noah4SystemCommand { get; set; }
    }
}
