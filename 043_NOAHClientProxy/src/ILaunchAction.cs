/*
 * Carries a module launch request and the COM-visible result codes that a launch can report.
 */
using System;
using System.Runtime.InteropServices;


namespace NOAHClientProxy
{
    public struct LaunchAction
    {
        public int LaunchWithActionID;
        public bool IsUnbound;
        public int ModuleID;
        public int  ContainerPID;
    }
    [ComVisibleAttribute(true)]
    public enum LaunchReturnCodes
    {
        /// <summary>
        /// Members have no explicit values, so Success is 0 and ModuleAlreadyRunning is 11;
        /// inserting a member shifts every later code.
        /// </summary>
        Success,
        ModuleCategoryDoNotExist,
        ModuleDoNotExist,
        ToManyRunningModulesOfSameCategory,
        Unknown,
        Exception,
        StartProblem,
        NoCurrentClient,
        NoCurrentUser,
        NoPrintHandler,
        PaperSizeNotSupported,
        ModuleAlreadyRunning

    }
}
