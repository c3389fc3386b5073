namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// The server events sent to the connected clients (the server's event types, member by member).
    /// </summary>
    public enum EventType
    {
        DisableServerAccess,
        PatientAdded,
        PatientUpdated,
        PatientDeleted,
        SessionAdded,
        SessionDeleted,
        ActionAdded,
        ActionUpdated,
        ActionDeleted,
        UnBoundActionAdded,
        UnBoundActionUpdated,
        UnBoundActionDeleted,
        ConfigurationChanged,
        UserUpdated
    }
}
