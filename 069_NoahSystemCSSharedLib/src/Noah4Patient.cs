/*
 * Serializable patient record whose fields XmlSerializer writes under short element names, such as
 * FirstName as FN and BirthDate as BD, which keeps the XML compact. Renaming a C# field leaves the
 * XML unchanged as long as its ElementName stays the same. Changing an ElementName means that XML
 * written under the old name no longer fills that field when it is read.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4Patient {
		/// <summary>
		/// ID is the only value reachable under two names: PatientID at the end of the class reads
		/// and writes this same field.
		/// </summary>
		[XmlElement(ElementName = "ID")]
		public int ID;

		[XmlElement(ElementName = "AP")]
		public short ActivePatient;

		/// <summary>
		/// The Guid, DateTime, short and int fields are value types, so XmlSerializer always writes
		/// them. A string field left null is left out of the XML instead.
		/// </summary>
		[XmlElement(ElementName = "PG")]
		public Guid PatientGUID;

		[XmlElement(ElementName = "CN")]
		public string PatientNo;

		[XmlElement(ElementName = "FN")]
		public string FirstName;

		[XmlElement(ElementName = "LN")]
		public string LastName;

		[XmlElement(ElementName = "MN")]
		public string MiddleName;

		[XmlElement(ElementName = "GE")]
		public short Gender;

		/// <summary>
		/// The DateTime fields are not nullable, so a date that was never set is written as
		/// DateTime.MinValue rather than left out.
		/// </summary>
		[XmlElement(ElementName = "BD")]
		public DateTime BirthDate;

		[XmlElement(ElementName = "A1")]
		public string Address1;

		[XmlElement(ElementName = "A2")]
		public string Address2;

		[XmlElement(ElementName = "A3")]
		public string Address3;

		[XmlElement(ElementName = "CD")]
		public DateTime CreateDate;

		[XmlElement(ElementName = "UI")]
		public int UserID;

		[XmlElement(ElementName = "SA")]
		public string Salutation;

		[XmlElement(ElementName = "ZI")]
		public string Zip;

		[XmlElement(ElementName = "CY")]
		public string City;

		[XmlElement(ElementName = "CB")]
		public string CreatedBy;

		[XmlElement(ElementName = "TI")]
		public string Title;

		[XmlElement(ElementName = "PV")]
		public string Province;

		[XmlElement(ElementName = "CO")]
		public string Country;

		/// <summary>
		/// Element names do not always follow the field's initials: HomePhone is stored under PF.
		/// </summary>
		[XmlElement(ElementName = "PF")]
		public string HomePhone;

		[XmlElement(ElementName = "WP")]
		public string WorkPhone;

		[XmlElement(ElementName = "SS")]
		public string SSNumber;

		[XmlElement(ElementName = "EM")]
		public string EMail;

		[XmlElement(ElementName = "INS1")]
		public string Insurance1;

		[XmlElement(ElementName = "INS2")]
		public string Insurance2;

		[XmlElement(ElementName = "REFAL")]
		public string Referral;

		[XmlElement(ElementName = "PHY")]
		public string Physician;

		[XmlElement(ElementName = "MP")]
		public string MobilePhone;

		[XmlElement(ElementName = "O1")]
		public string Other1;

		[XmlElement(ElementName = "O2")]
		public string Other2;

		[XmlElement(ElementName = "BESPI")]
		public string BackEndSystemPatientId;

		[XmlElement(ElementName = "LMD")]
		public DateTime LastModifiedDate;

		/// <summary>
		/// Marks a patient of an import that waits to be resolved by the user.
		/// </summary>
		[XmlElement(ElementName = "HL")]
		public bool IsHighLight;

		/// <summary>
		/// Another name for ID; XmlIgnore keeps it out of the wire format.
		/// </summary>
		[XmlIgnore]
		public int PatientID { get { return ID; } set { ID = value; } }
	}
}
