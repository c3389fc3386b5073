/*
 * Names the fields of a patient record, such as names, addresses, telephones, insurance and
 * identifiers, as enum values that other code can use to refer to one field.
 */
using System;

namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Enumeration defining the patient member list.
    /// </summary>
    public enum PatientMemberName
    {
        /// <summary>
        /// None is 1 rather than 0, so the default value 0 matches no member; each later member
        /// counts up by one, giving Id 2 and WorkTelephone 31.
        /// </summary>
        None = 1,
        Id,
        Address1,
        Address2,
        Address3,
        BirthDate,
        City,
        Country,
        CreateDate,
        CreatedBy,
        Email,
        FirstName,
        Gender,
        Guid,
        HomeTelephone,
        Insurance1,
        Insurance2,
        LastName,
        MiddleName,
        MobileTelephone,
        PatientNo,
        Other1,
        Other2,
        Physician,
        PostalCode,
        Province,
        Referral,
        Salutation,
        SSNumber,
        Title,
        WorkTelephone
    }
}
