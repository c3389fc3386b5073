/*
 * Results of a patient switch request: Ok is zero, followed by seven other outcomes.
 */
namespace Privevex.Noah.Modules
{
    public enum SwitchPatientRes
    {
        Ok,
        ModuleRefuseSwitch,
        TooManyModulesRunning,
        LockedByAnotherUser,
        PatientSwitchInProgress,
        ModulesNotAllowedToSwitchPatient,
        NoPatientReturned,
        AlreadyLockedByCurrentUserSameModule,
    }
}
