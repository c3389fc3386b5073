/*
 * Short-backed values from 1 to 8. Because numbering starts at 1, the default value 0 matches no
 * member.
 */
namespace Privevex.Noah.Modules
{
    internal enum TAUXParm : short
    {
        NoAUXParm = 1,
        MonoSyllabicWords = 2,
        MultiSyllabicWords = 3,
        DichoticWords = 4,
        Freiburger = 5,
        Reim = 6,
        Numerals = 7,
        LastAUXParm = 8
    }
}
