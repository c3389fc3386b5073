/*
 * Finds an UnboundAction by its unsigned ID and returns it through an out parameter.
 */
namespace Privevex.Noah.Modules
{
    internal interface IEtonaHelpers
    {
        void FindUnboundAction(uint UnboundActionID, out UnboundAction pUnboundAction);
    }
}
