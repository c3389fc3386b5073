/*
 * Takes an INCEventArgs request and reports the outcome through its bool result.
 */
namespace Privevex.Noah.Modules
{
    using Privevex.Noah.ClientIF;

    public interface IChain
    {
        bool HandleRequest(INCEventArgs args);
    }
}
