/*
 * Short-backed values 1 to 10: NoSignal, eight kinds, then LastSignal.
 */
namespace Privevex.Noah.Modules
{
    internal enum TSignal : short
    {
        NoSignal = 1,
        Tone = 2,
        Warble = 3,
        NBN = 4,
        SN = 5,
        WN = 6,
        PN = 7,
        AUX = 8,
        MIC = 9,
        LastSignal = 10
    }
}
