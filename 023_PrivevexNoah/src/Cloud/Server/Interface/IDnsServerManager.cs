/*
 * Declares a contract exposing one readable and writable IP address string.
 */
namespace Privevex.Noah.Cloud.Server.Interface
{
    public interface IDnsServerManager
    {
        string IpAddr { get; set; }
    }
}
