/*
 * Plain data record for one patient, serialized by XmlSerializer under short element names such as
 * ID, FN and LM instead of the property names. Because the XML carries those names, a property can
 * be renamed freely, but changing an ElementName stops existing XML from reading back into that
 * property. Value-type members keep their defaults when an element is missing.
 */
using System;
using System.Xml.Serialization;

namespace BusinessSystemExternalControlsLibrary
{
    /// <summary>
    /// Also marks the type for runtime serialization, which covers every auto-property's backing
    /// field.
    /// </summary>
    [Serializable]
    public class Patient
    {
        [XmlElement(ElementName = "ID")]
        public int ID { get; set; }

        [XmlElement(ElementName = "AP")]
        public short ActivePatient { get; set; }

        /// <summary>
        /// Guid.Empty when the element is absent.
        /// </summary>
        [XmlElement(ElementName = "PG")]
        public Guid PatientGUID { get; set; }

        [XmlElement(ElementName = "CN")]
        public string PatientNo { get; set; }

        [XmlElement(ElementName = "FN")]
        public string FirstName { get; set; }

        [XmlElement(ElementName = "LN")]
        public string LastName { get; set; }

        [XmlElement(ElementName = "MN")]
        public string MiddleName { get; set; }

        [XmlElement(ElementName = "GE")]
        public short Gender { get; set; }

        /// <summary>
        /// Like the other DateTime members, it is written as an XML date-time and stays
        /// DateTime.MinValue when the element is absent.
        /// </summary>
        [XmlElement(ElementName = "BD")]
        public DateTime BirthDate { get; set; }

        [XmlElement(ElementName = "A1")]
        public string Address1 { get; set; }

        [XmlElement(ElementName = "A2")]
        public string Address2 { get; set; }

        [XmlElement(ElementName = "A3")]
        public string Address3 { get; set; }

        [XmlElement(ElementName = "CD")]
        public DateTime CreateDate { get; set; }

        [XmlElement(ElementName = "UI")]
        public int UserID { get; set; }

        [XmlElement(ElementName = "SA")]
        public string Salutation { get; set; }

        [XmlElement(ElementName = "ZI")]
        public string ZipCode { get; set; }

        [XmlElement(ElementName = "CY")]
        public string City { get; set; }

        [XmlElement(ElementName = "CB")]
        public string CreatedBy { get; set; }

        [XmlElement(ElementName = "TI")]
        public string Title { get; set; }

        [XmlElement(ElementName = "PV")]
        public string Province { get; set; }

        [XmlElement(ElementName = "CO")]
        public string Country { get; set; }

        [XmlElement(ElementName = "PH")]
        public string HomeTelephone { get; set; }

        [XmlElement(ElementName = "PW")]
        public string WorkTelephone { get; set; }

        [XmlElement(ElementName = "SS")]
        public string SSNumber { get; set; }

        [XmlElement(ElementName = "EM")]
        public string EMail { get; set; }

        [XmlElement(ElementName = "INS1")]
        public string Insurance1 { get; set; }

        [XmlElement(ElementName = "INS2")]
        public string Insurance2 { get; set; }

        [XmlElement(ElementName = "REFAL")]
        public string Referral { get; set; }

        [XmlElement(ElementName = "PHY")]
        public string Physician { get; set; }

        [XmlElement(ElementName = "MP")]
        public string MobileTelephone { get; set; }

        [XmlElement(ElementName = "O1")]
        public string Other1 { get; set; }

        [XmlElement(ElementName = "O2")]
        public string Other2 { get; set; }

        [XmlElement(ElementName = "LM")]
        public DateTime LastModifiedDate { get; set; }
    }
}
