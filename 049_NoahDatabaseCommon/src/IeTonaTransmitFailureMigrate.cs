/*
 * Carries a transmit failure tied to a transaction and a record: integer type, code and count,
 * first and last failure times, a closed flag, manufacturer and client names, a ReattempUntil
 * time, details text and a notify flag.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaTransmitFailureMigrate
	{
        int ID { get; set; }
        int TransactionID { get; set; }
        int RecordID { get; set; }
        int FailureType { get; set; }
        int FailureCode { get; set; }
        int FailureCounts { get; set; }
        DateTime FirstFailure { get; set; }
        DateTime LastFailure { get; set; }
        bool Closed { get; set; }
        string ManufacturerName { get; set; }
        string ClientFirstName { get; set; }
        string ClientLastName { get; set; }
        DateTime ReattempUntil { get; set; }
        string Details { get; set; }
        bool Notify { get; set; }
	}
}
