/*
 * Legacy identification request that adds required integer patient and manufacturer ids to its
 * inherited base fields.
 */
using System.ComponentModel.DataAnnotations;

namespace Velnelin.Cloud.App.Public.Model
{
	public class PatientIdentificationLegacyRequest : PatientIdentificationBase
	{
		[Required]
		public int LegacyPatientId { get; set; }

		[Required]
		public int LegacyManufacturerId { get; set; }
	}
}
