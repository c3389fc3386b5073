/*
 * Carries one transaction item: links to its action, transaction and order details, integer status
 * and type, file name, path and data-file strings, and last update time.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaTransItemMigrate
	{
        int ID { get; set; }
        int ActionID { get; set; }
        int TransactionID { get; set; }
        int CurrentStatus { get; set; }
        int ItemType { get; set; }
        string FileName { get; set; }
        string FilePath { get; set; }
        string DataFile { get; set; }
        DateTime LastReceivedUpdate { get; set; }
        int OrderItemDetailsID { get; set; }
    }
}
