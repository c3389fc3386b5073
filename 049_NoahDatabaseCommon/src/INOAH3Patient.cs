/*
 * Describes a patient record as a flat set of read-write properties: name parts, contact and
 * address fields, identity numbers, birth and creation dates, and integer codes for country,
 * language and sex. Nothing here validates or links these fields; each implementer decides how
 * they map to storage.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface INOAH3Patient
    {
        string Address1 { get; set; }
        string Address2 { get; set; }
        string Address3 { get; set; }
        /// <summary>
        /// The fifteen Alpha fields are declared out of numeric order (1, then 10 to 15, then 2 to
        /// 9); declaration order in an interface has no effect on implementers.
        /// </summary>
        string Alpha1 { get; set; }
        string Alpha10 { get; set; }
        string Alpha11 { get; set; }
        string Alpha12 { get; set; }
        string Alpha13 { get; set; }
        string Alpha14 { get; set; }
        string Alpha15 { get; set; }
        string Alpha2 { get; set; }
        string Alpha3 { get; set; }
        string Alpha4 { get; set; }
        string Alpha5 { get; set; }
        string Alpha6 { get; set; }
        string Alpha7 { get; set; }
        string Alpha8 { get; set; }
        string Alpha9 { get; set; }
        DateTime BirthDate { get; set; }
        string City { get; set; }
        string ClientGroup { get; set; }
        string ClientNo { get; set; }
        int CountryCode { get; set; }
        DateTime CreateDate { get; set; }
        string EMail { get; set; }
        string FirstName { get; set; }
        int ID { get; set; }
        int LanguageCode { get; set; }
        string LastName { get; set; }
        string MiddleName { get; set; }
        string PhoneFax { get; set; }
        string PhoneHome { get; set; }
        string PhoneWork { get; set; }
        string Salutation { get; set; }
        int Sex { get; set; }
        string SSNumber { get; set; }
        string State { get; set; }
        string Title { get; set; }
        int UserID { get; set; }
        string Zip { get; set; }
    }
}
