/*
 * Short-backed values from 1 to 4; the default value 0 names no member.
 */
namespace Privevex.Noah.Modules
{
    internal enum TCondition : short
    {
        NoCondition = 1,
        UnAided = 2,
        Aided = 3,
        LastCondition = 4
    }
}
