namespace NoahSystemCS.DataDefinitions
{
    /// <summary>
    /// The scopes of the configuration database (040) the system commands keep their settings in;
    /// each holds properties (Noah4ConfigurationDataByPropertyValue), values as XML where they are
    /// objects.
    /// </summary>
    public static class ConfigurationScopes
    {
        /// <summary>Property "Roles": the user levels (Noah4UserRole[]).</summary>
        public const string UserRoles = "NoahUserRoles";
        /// <summary>Property "LoginSystemInf": the login settings (Noah4LoginSystemInf without users and roles).</summary>
        public const string LoginSystemInf = "LoginSystemInf";
        /// <summary>Followed by the LoginProvider; one property a user ID, its keys (string[]).</summary>
        public const string SingleSignOnID = "SingleSignOnID_";
        /// <summary>Property "Guid": the identifier of the PC the database service runs on.</summary>
        public const string PcIdentifier = "PcIdentifier";
        /// <summary>Property "Categories": the patient categories (Noah4Category[]).</summary>
        public const string Categories = "NoahCategories";
        /// <summary>
        /// Followed by the patient ID; properties "Patient" (the Noah4Patient as last stored, for the
        /// fields the database's Patient lacks), "Comment" + format (Noah4PatientComment), "Data" + data
        /// type (Noah4PatientData) and "Categories" (the patient's category IDs, int[]).
        /// </summary>
        public const string Patient = "NoahPatient_";
        /// <summary>Property "Messages": the system messages (Noah4Message[]).</summary>
        public const string Messages = "NoahMessages";
    }
}
