/*
 * Request shapes for creating and updating patient data and for reaching it through a legacy id.
 * All of them inherit the DataType code and Data string, and differ only in which identifiers they
 * carry and mark required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Velnelin.Cloud.App.Public.Model
{
	public class CreatePatientDataRequest : PatientDataBase
	{
		/// <summary>
		/// Required only rejects null, and a non-nullable Guid is never null, so a Guid.Empty value
		/// still passes this check.
		/// </summary>
		[Required]
		public Guid PatientId { get; set; }

		public int? LegacyPatientId { get; set; }
	}

	public class UpdatePatientDataRequest : PatientDataBase
	{
		[Required]
		public Guid PatientDataId { get; set; }

		[Required]
		public Guid PatientId { get; set; }

		public int? LegacyPatientId { get; set; }
	}

	public class PatientDataLegacyRequest : PatientDataBase
	{
		[Required]
		public int LegacyPatientId { get; set; }
	}

	public class PatientDataBase
	{
		public int DataType { get; set; }
		public string Data { get; set; }
	}
}
