/*
 * User kinds numbered 0 to 2, with Undefined set to -1.
 */
namespace Privevex.Noah.Common
{
    public enum UserType
    {
        Traditional,
        Transitional,
        Electronic,
        Undefined = -1,
    }
}
