/*
 * Plain data holder: a record ID, a MergeMasterID and the patient's integer and GUID identifiers.
 */
using System;

namespace Noah4DataObjects
{
	public class MergeDuplicate
	{
		public int ID { get; set; }

		public int MergeMasterID { get; set; }

		public int PatientID { get; set; }

		public Guid PatientGUID { get; set; }
	}
}
