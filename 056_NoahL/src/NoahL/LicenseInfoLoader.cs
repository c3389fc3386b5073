/*
 * Declares two empty internal classes with no members or state.
 */
namespace NoahL
{
    internal class EzTrialReturnCodes
    {
        public EzTrialReturnCodes() { }
    }
    internal class PP_RET_CODE
    {
        public PP_RET_CODE() { }
    }
}
