/*
 * Short-backed values 1 to 14. Between NoSignalOutput and LastSignalOutput sit the AC, BC, FF and
 * IP groups, each as L, R and Bin.
 */
namespace Privevex.Noah.Modules
{
    internal enum TSignalOutput : short
    {
        NoSignalOutput = 1,
        ACL = 2,
        ACR = 3,
        ACBin = 4,
        BCL = 5,
        BCR = 6,
        BCBin = 7,
        FFL = 8,
        FFR = 9,
        FFBin = 10,
        IPL = 11,
        IPR = 12,
        IPBin = 13,
        LastSignalOutput = 14
    }
}
