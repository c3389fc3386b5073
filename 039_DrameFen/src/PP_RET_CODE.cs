/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace DrameFen
{
    class PP_RET_CODE
    {

        public PP_RET_CODE()
        {
        }
    }
}
