/*
 * Manufacturer update keyed by an integer LegacyId, which carries no validation attribute.
 */
namespace Velnelin.Cloud.App.Public.Model
{
	public class UpdateManufacturerLegacyRequest : ManufacturerBase
	{
		public int LegacyId { get; set; }
	}
}
