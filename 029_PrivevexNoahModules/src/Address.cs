/*
 * Holds one address record as read-only values: street lines, name, business, city, state,
 * country, postal code, phone, fax and email strings, plus integer ids. Every property is
 * get-only, so values can be assigned only within this class.
 */
namespace Privevex.Noah.Modules
{
    internal class Address : IAddress
    {
        // The Address should always originate from an Addrs component. The ModuleAPI pulls its storage values from
        // this component.
        public string Address1 { get; }
        public string Address2 { get; }
        public string Address3 { get; }
        public string AddressName { get; }
        /// <summary>
        /// BillTo, ShipTo and ThirdPartyBillTo are integers, unlike the name and contact strings.
        /// </summary>
        public int BillTo { get; }
        public string BusinessName { get; }
        public string City { get; }
        public string Country { get; }
        public string Email1 { get; }
        public string Email2 { get; }
        public string Fax { get; }
        public string FirstName { get; }
        public int ID { get; }

        public int IssuingLocation { get; }

        public string LastName { get; }
        public int ShipTo { get; }
        public string State { get; }
        public string Telephone1 { get; }
        public string Telephone2 { get; }
        public string TelephoneExt { get; }
        public int ThirdPartyBillTo { get; }
        public string ZipPostal { get; }

        public void PutContents(object newVal)
        { }
    }
}
