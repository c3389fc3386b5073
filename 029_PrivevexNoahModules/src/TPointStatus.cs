/*
 * Short-backed values from 1 to 4; the default value 0 names no member.
 */
namespace Privevex.Noah.Modules
{
    internal enum TPointStatus : short
    {
        NoStatus = 1,
        AlwaysResponse = 2,
        NoResponce = 3,
        LastPointStatus = 4
    }
}
