/*
 * Short-backed values 1 to 12. Each of five standards appears twice on consecutive values, first
 * plain and then with the _FFEQ suffix.
 */
namespace Privevex.Noah.Modules
{
    internal enum TTransCalStand : short
    {
        NoTransCalStand = 1,
        ISO389 = 2,
        ISO389_FFEQ = 3,
        ISO7566 = 4,
        ISO7566_FFEQ = 5,
        ISO8798 = 6,
        ISO8798_FFEQ = 7,
        ISO226 = 8,
        ISO226_FFEQ = 9,
        ANSIS36 = 10,
        ANSIS36_FFEQ = 11,
        LastTransCalStand = 12
    }
}
