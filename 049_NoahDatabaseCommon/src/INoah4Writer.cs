/*
 * Declares a target writer with a Put method for each migrated record type, PrepareWriter and
 * FinishWriter entry points, database creation and compaction, and read-only size and free-space
 * figures.
 */
namespace NoahDatabaseCommon
{
	public interface INoah4Writer
    {
        void PrepareWriter();
        double MaxDatabaseSize { get; }
        double DatabaseSizeFreeDiskSpace { get; }
        void PutUser(UserMigrate user);
        void PutUserSetup(UserSetupMigrate usersetup);
        void PutSession(SessionMigrate session);
        void PutAction(ActionMigrate action);
        void PutActionReference(ActionReferenceMigrate actionreference);
        void PutClientSetup(ClientSetupMigrate clientsetup);
        void PutUnBoundAction(UnboundActionMigrate unboundaction);
        void PutUnBoundActionReference(UnBoundActionReferenceMigrate unboundactionreference);
        void PuteTonaPreferences(eTonaPreferencesMigrate etonapreference);
        void FinishWriter();
        void CreateDatabase();
        void DeleteAndCompact();
        /// <summary>
        /// IdentityInsertOn is the only settable property here; every other property is get-only.
        /// </summary>
        bool IdentityInsertOn { get; set; }
        /// <summary>
        /// PutMigrationData takes the user settings object rather than a record, unlike the other
        /// Put methods.
        /// </summary>
        void PutMigrationData(IUserSettings settings);
        double SpaceFactor { get; }
        bool HasDatabaseAlreadyData { get; }
        void PutPatientNumbering(bool IsAutomaticNumbering);
    }
}
