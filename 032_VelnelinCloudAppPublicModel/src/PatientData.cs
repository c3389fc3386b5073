/*
 * Patient data record that adds Guid identifiers, an integer legacy id and timestamps to the
 * inherited DataType code and Data string.
 */
using System;

namespace Velnelin.Cloud.App.Public.Model
{
	public class PatientData : PatientDataBase
	{
		public Guid PatientDataId { get; set; }

		public Guid PatientId { get; set; }

		public int LegacyPatientId { get; set; }

		public DateTime Created { get; set; }
		public DateTime Updated { get; set; }
	}
}
