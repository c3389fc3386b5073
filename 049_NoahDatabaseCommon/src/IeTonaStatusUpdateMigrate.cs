/*
 * Carries a status update linked to an action and an item, with an integer status, importance and
 * waiting-transmit flags, a message, and an acknowledgment ID and flag.
 */
namespace NoahDatabaseCommon
{
	public interface IeTonaStatusUpdateMigrate
	{
        int ID { get; set; }
        int ActionID { get; set; }
        int ItemID { get; set; }
        int Status { get; set; }
        bool HighImportance { get; set; }
        bool WaitingTransmit { get; set; }
        string Message { get; set; }
        int AcknowledgeID { get; set; }
        bool Acknowledged { get; set; }
	}
}
