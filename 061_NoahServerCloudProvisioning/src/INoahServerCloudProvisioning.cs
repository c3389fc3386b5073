/*
 * Declares one void operation taking a customer name, location, serial number and email.
 */
using NoahServerPublic.Model;

namespace NoahServerCloudProvisioning
{
    internal interface INoahServerCloudProvisioning
    {
        void ProvisionRemoteHost(string customerName, GeoLocation location, string noahSerialNumber, string email);
    }
}
