/*
 * Host-side calls for a module. Register, Register2 and both print-handler registrations return
 * the Module and action, and Register and Register2 also return a client object, through out
 * parameters. Launch and close calls take a Module together with a bound Action or an
 * UnboundAction. Read-only collections list categories, actions, converters, manufacturers and
 * modules, and LanguageID and ModuleAlias are the only settable properties.
 */
namespace Privevex.Noah.Modules
{
    using System;

    internal interface IModuleAPI
    {
        void Register(int moduleID, out Module module, out Action action, out object imcClient);
        void RegisterPrintHandler(int moduleID, out Module module, out Action action);
        void CreatePatient(Patient patient);
        void RegisterAttach(int moduleID);
        void Close();
        void CloseAndLaunchWithAction(Module module, Action action);
        /// <summary>
        /// Returns the unbound actions in the window from startDate to endDate.
        /// </summary>
        UnboundActions UnboundActions(DateTime startDate, DateTime endDate);
        void CloseAndLaunchWithUnboundAction(Module module, UnboundAction unboundAction);
        /// <summary>
        /// The "2" variants return the action as object rather than Action, so the caller must cast
        /// it before use.
        /// </summary>
        void RegisterPrintHandler2(int moduleID, out Module module, out object action);
        void Register2(int moduleID, out Module module, out object action, out object imcClient);
        void LaunchWithAction(Module module, Action action);
        void LaunchWithUnboundAction(Module module, UnboundAction action);
        void EnableeTONA();

        ActionCategories ActionCategories { get; }
        Actions ActionCollection { get; }
        Patient CurrentPatient { get; }
        Session CurrentSession { get; }
        User CurrentUser { get; }
        bool eTONAInstalled { get; }
        int LanguageID { set; get; }
        Manufacturer Manufacturer { get; }
        Manufacturers Manufacturers { get; }
        int ModuleAlias { set; get; }
        ModuleCategories ModuleCategories { get; }
        Modules Modules { get; }
        ActionConverters ActionConverters { get; }
    }
}
