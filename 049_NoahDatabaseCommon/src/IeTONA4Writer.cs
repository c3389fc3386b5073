/*
 * Declares a second target writer with the same preparation, finishing, creation, compaction and
 * size members as INoah4Writer, but with Put methods for transaction, item, status, notification,
 * account, failure, address, order detail, action, reference and preference records.
 */
namespace NoahDatabaseCommon
{
	public interface IeTONA4Writer
    {
        void PrepareWriter();
        double MaxDatabaseSize { get; }
        double DatabaseSizeFreeDiskSpace { get; }
        void PutTransaction(eTonaTransMigrate trans);
        void PutTransItem(eTonaTransItemMigrate transitem);
        void PutStatusUpdate(eTonaStatusUpdateMigrate statusupdate);
        void PutNotification(eTonaNotificationMigrate notification);
        void PutAccount(eTonaAccountMigrate account);
        void PutTransmitFailure(eTonaTransmitFailureMigrate transmitfailure);
        void PutAddresse(eTonaAddressMigrate addresse);
        void PutOrderItemDetails(eTonaOrderItemDetailMigrate orderitemdetails);
        void PutAction(eTonaActionMigrate action);
        void PutActionReference(eTonaActionReferenceMigrate actionreference);
        void PutUserPreferences(eTonaUserPreferenceMigrate userpreferences);
        void FinishWriter();
        void CreateDatabase();
        /// <summary>
        /// Unlike INoah4Writer it has no identity-insert flag, space factor or existing-data check.
        /// </summary>
        void DeleteAndCompact();
    }
}
