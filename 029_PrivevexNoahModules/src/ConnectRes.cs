/*
 * Outcomes a module connection attempt can report; Ok is zero, the default.
 */
namespace Privevex.Noah.Modules
{
    public enum ConnectRes
    {
        Ok,
        ModuleNotRegistered,
        TooManyRunningModulesOfSameCategory,
        ModuleCategoryDoNotExist,
        ModuleAlreadyRunning
    }
}
