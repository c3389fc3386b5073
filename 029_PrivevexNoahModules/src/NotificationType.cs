/*
 * Notification kinds for actions, unbound actions, sessions, patient, user, language, region,
 * eTONA state, module disconnect, suspend-and-resume recovery and the server connection. None is
 * zero, so a field that has not been set holds None.
 */
namespace Privevex.Noah.Modules
{
    public enum NotificationType
    {
        None,
        ActionAdded,
        ActionsAdded,
        ActionRemoved,
        ActionPurged,
        ActionRestored,
        ActionUpdated,
        UnboundActionAdded,
        UnboundActionRemoved,
        UnboundActionRestored,
        UnboundActionUpdated,
        SessionAdded,
        SessionRemoved,
        PatientUpdated,
        EnableeTONADeclined,
        eTONADisabled,
        eTONAEnabled,
        LanguageChanged,
        PatientChanged,
        SafeToClose,
        StatusUpdateAdded,
        StatusUpdateUpdated,
        UserChanged,
        UserUpdated,
        RegionChanged,
        ModuleDisconnect,
        StateReestablished,
        MustDisconnect,
        CanSwitchPatientCanceled,
        /// <summary>
        /// Recovery from resume or suspend is reported as a start member followed by an end member.
        /// </summary>
        ResumeSuspendStartRecover,
        ResumeSuspendEndRecover,
        ManufacturerSetupChanged,
        ServerConnectionLostReconnecting,
        ServerReconnected,
        ServerConnectionLost
    }
}
