/*
 * Short-backed values 1 to 11, with nine named kinds between NoTransType and LastTransType.
 */
namespace Privevex.Noah.Modules
{
    internal enum TTransType : short
    {
        NoTransType = 1,
        TDH39 = 2,
        HDA200 = 3,
        EARTONE3A = 4,
        DT48 = 5,
        TDH49 = 6,
        B71 = 7,
        B72 = 8,
        Beoton = 9,
        Holmberg = 10,
        LastTransType = 11
    }
}
