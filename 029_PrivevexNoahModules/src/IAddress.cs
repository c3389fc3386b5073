/*
 * A read-only view of one address record: name, business, postal, telephone and email text, plus
 * integer IDs for the record, issuing location and billing and shipping links. The interface
 * declares no setters, so PutContents, which takes an untyped object, is its only member that
 * accepts a value.
 */
namespace Privevex.Noah.Modules
{
    internal interface IAddress
    {
        void PutContents(object newVal);
        string Address1 { get; }
        string Address2 { get; }
        string Address3 { get; }
        string AddressName { get; }
        /// <summary>
        /// BillTo, ShipTo and ThirdPartyBillTo are integers, not address text.
        /// </summary>
        int BillTo { get; }
        string BusinessName { get; }
        string City { get; }
        string Country { get; }
        string Email1 { get; }
        string Email2 { get; }
        string Fax { get; }
        string FirstName { get; }
        int ID { get; }
        int IssuingLocation { get; }
        string LastName { get; }
        int ShipTo { get; }
        string State { get; }
        string Telephone1 { get; }
        string Telephone2 { get; }
        string TelephoneExt { get; }
        int ThirdPartyBillTo { get; }
        string ZipPostal { get; }
    }
}
