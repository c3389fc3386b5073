/*
 * Short-backed values 1 to 6: none, four kinds, then LastdBWeighting.
 */
namespace Privevex.Noah.Modules
{
    internal enum TdbWeighting : short
    {
        NodBWeighting = 1,
        HTL = 2,
        SPL = 3,
        ABS = 4,
        CSL = 5,
        LastdBWeighting = 6
    }
}
