/*
 * Declares MD5 as a class with no members.
 */
namespace PRIVEVEX.Noah.CommonUtil
{
    class MD5
    {
    }
}
