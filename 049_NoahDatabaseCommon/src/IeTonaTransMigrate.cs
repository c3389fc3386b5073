/*
 * Carries a transaction: action and client links, an orphan flag, integer state, status, user type
 * and order type, manufacturer, client and user names, a data file, recipient and update addresses
 * as bytes, closed and last-update times, creating module and order-details link.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaTransMigrate
	{
        int ID { get; set; }
        int ActionID { get; set; }
        int State { get; set; }
        int Status { get; set; }
        string ManufacturerName { get; set; }
        int ClientID { get; set; }
        bool Orphan { get; set; }
        string ClientFirstName { get; set; }
        string ClientLastName { get; set; }
        int UserType { get; set; }
        string NoahUserName { get; set; }
        int OrderType { get; set; }
        string DataFile { get; set; }
        byte[] RecipientAdr { get; set; }
        byte[] UpdatesAdr { get; set; }
        DateTime ClosedDate { get; set; }
        int CreatedByModuleID { get; set; }
        DateTime LastReceivedUpdate { get; set; }
        int OrderItemDetailsID { get; set; }
    }
}
