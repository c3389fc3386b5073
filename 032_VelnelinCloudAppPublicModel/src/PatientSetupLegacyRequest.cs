/*
 * Patient setup request that adds a required integer legacy patient id to its base.
 */
using System.ComponentModel.DataAnnotations;

namespace Velnelin.Cloud.App.Public.Model
{
	public class PatientSetupLegacyRequest : PatientSetupBase
	{
		[Required]
		public int LegacyPatientId { get; set; }
	}
}
