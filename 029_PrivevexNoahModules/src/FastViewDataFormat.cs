/*
 * Data formats Pdf, Rtf, Jpg and three D116 kinds; Unknown is zero, the default.
 */
namespace Privevex.Noah.Modules
{
    public enum FastViewDataFormat
    {
        Unknown,
        Pdf,
        Rtf,
        Jpg,
        D116,
        D116S,
        D116U
    }
}
