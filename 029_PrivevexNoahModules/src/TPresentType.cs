/*
 * Short-backed values 1 to 9, with seven kinds between NoPresentType and LastPresentType.
 */
namespace Privevex.Noah.Modules
{
    internal enum TPresentType : short
    {
        NoPresentType = 1,
        Continous = 2,
        Pulse = 3,
        ABLB = 4,
        AM = 5,
        FM = 6,
        Impulse = 7,
        SiSi = 8,
        LastPresentType = 9
    }
}
