using System;
using System.Runtime.CompilerServices;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Encapsulates the data needed to start a Module Plugin connection to an open NOAH instance
    /// </summary>
    public class CmdLineModuleAPI
    {
        /// <summary>
        /// The magic NOAHConnection token
        /// </summary>
        public const string NoahKey = @"-NoahModuleAPI";

        /// <summary>
        /// The Action token used in a NOAH command line
        /// </summary>
        public const string ActionKey = @"Action=";

        /// <summary>
        /// The Unbound Action token used in a NOAH command line
        /// </summary>
        public const string UnboundActionKey = @"UnboundAction=";

        /// <summary>
        /// The Archived Action token used in a NOAH command line
        /// </summary>
        public const string ArchivedActionKey = @"AchivedAction=";

        /// <summary>
        /// The Module token used in a NOAH command line
        /// </summary>
        public const string ModuleKey = @"Module=";

        /// <summary>
        /// The Print token used in a NOAH command line
        /// </summary>
        public const string PrintKey = @"Print=";

        /// <summary>
        /// The ActionGroup token used in a NOAH command line
        /// </summary>
        public const string ActionGroupKey = @"ActionGroup=";

        /// <summary>
        /// The id of the action to be taken on. Can be null.
        /// </summary>
        public int? ActionID;

        /// <summary>
        /// The id of the unbounded action to be taken on. Can be null.
        /// </summary>
        public int? UnboundActionID;

        /// <summary>
        /// The id of the archived action to be taken on. Can be null.
        /// </summary>
        public int? ArchivedActionID;

        /// <summary>
        /// The id of the module that the action is associated with. Can be null.
        /// </summary>
        public int? ModuleID;

        /// <summary>
        /// Do we take action on a particular Actiongroup. Can be null
        /// </summary>
        public System.DateTime? ActionGroup;

        /// <summary>
        /// If true, the action will be printed using a call to <c>Display()</c>.
        /// If false, the action will be printed using a call to <c>PrintActions()</c>.
        /// </summary>
        public bool? Print;

        /// <summary>
        /// Supports the sending arbitrary strings to a plugin thru the command line.  All data after the NOAH API Token is added to this string.
        /// </summary>
        public string CustomCmdLineArg;

        /// <summary>
        /// All fields stay null when this constructor is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdLineModuleAPI()
        { }


        /// <summary>
        /// Each nullable value may be null, meaning that part is absent from the command line.
        /// CustomCmdLineArg defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdLineModuleAPI(int? moduleID, int? actionID, int? unboundActionID, int? archivedActionID, DateTime? actionGroup, bool? print, string customCmdLineArg = null)
        {
            ModuleID            = moduleID;
            ActionID            = actionID;
            UnboundActionID     = unboundActionID;
            ArchivedActionID    = archivedActionID;
            ActionGroup         = actionGroup;
            Print               = print;
            CustomCmdLineArg    = customCmdLineArg;
        }


        /// <summary>
        /// This overload takes a non-nullable action group, so ActionGroup always holds a value.
        /// ModuleID is never set here and stays null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdLineModuleAPI(int? actionID, int? unboundActionID, int? archivedActionID, DateTime actionGroup, bool? print, string customCmdLineArg = null)
        {
            ActionID            = actionID;
            UnboundActionID     = unboundActionID;
            ArchivedActionID    = archivedActionID;
            ActionGroup         = actionGroup;
            Print               = print;
            CustomCmdLineArg    = customCmdLineArg;
        }

        /// <summary>
        /// The command line the Module API reads: "-NoahModuleAPI Module=7 Action=12 Print=True",
        /// the parts that are set, the caller's argument last.
        /// </summary>
        public override string ToString()
        {
            var parts = new System.Collections.Generic.List<string> { NoahKey };
            if (ModuleID != null)
                parts.Add(ModuleKey + ModuleID);
            if (ActionID != null)
                parts.Add(ActionKey + ActionID);
            if (UnboundActionID != null)
                parts.Add(UnboundActionKey + UnboundActionID);
            if (ArchivedActionID != null)
                parts.Add(ArchivedActionKey + ArchivedActionID);
            if (ActionGroup != null && ActionGroup.Value != DateTime.MinValue)
                parts.Add(ActionGroupKey + ActionGroup.Value.Ticks);
            if (Print != null)
                parts.Add(PrintKey + Print.Value);
            if (!String.IsNullOrEmpty(CustomCmdLineArg))
                parts.Add(CustomCmdLineArg);
            return String.Join(" ", parts);
        }
    }
}
