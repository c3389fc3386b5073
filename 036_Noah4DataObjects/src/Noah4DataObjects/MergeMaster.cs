/*
 * Plain data holder pairing a patient's integer and GUID identifiers with a creation timestamp.
 */
using System;

namespace Noah4DataObjects
{
	public class MergeMaster
	{
		public int ID { get; set; }

		public int PatientID { get; set; }

		public Guid PatientGUID { get; set; }

		public DateTime CreateDate { get; set; }
	}
}
