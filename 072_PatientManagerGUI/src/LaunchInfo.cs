using System;
using System.Linq;
using PRIVEVEX.Noah.CommonUtil;

namespace PatientManagerGUI
{
    /// <summary>
    /// How the program was started: by NOAH, with the module command line BusinessAPI writes
    /// ("-NoahModuleAPI Module=7 ..."), or from the desktop (no such argument).
    /// </summary>
    public class LaunchInfo
    {
        public LaunchInfo()
            : this(Environment.GetCommandLineArgs())
        {
        }

        internal LaunchInfo(string[] commandLine)
        {
            int start = commandLine == null ? -1 : Array.IndexOf(commandLine, CmdLineModuleAPI.NoahKey);
            StartedFromNoah = start >= 0;
            if (!StartedFromNoah)
                return;

            foreach (string arg in commandLine.Skip(start + 1))
            {
                int moduleID;
                if (arg.StartsWith(CmdLineModuleAPI.ModuleKey, StringComparison.OrdinalIgnoreCase) &&
                    int.TryParse(arg.Substring(CmdLineModuleAPI.ModuleKey.Length), out moduleID))
                    StartedFromModuleID = moduleID;
            }
        }

        public bool StartedFromNoah { get; private set; }

        /// <summary>
        /// The module NOAH started the program from; null when none is named.
        /// </summary>
        public int? StartedFromModuleID { get; private set; }
    }
}
