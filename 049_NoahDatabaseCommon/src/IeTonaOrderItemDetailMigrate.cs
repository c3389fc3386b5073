/*
 * Carries an order item's shipping service, tracking number and URL, keyed by an ID.
 */
namespace NoahDatabaseCommon
{
	public interface IeTonaOrderItemDetailMigrate
	{
        int ID { get; set; }
        string ShippingService { get; set; }
        string TrackingNumber { get; set; }
        string URL { get; set; }
	}
}
