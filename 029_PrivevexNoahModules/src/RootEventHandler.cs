using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Receives the NOAH client's events that Root passes on (the Module API's HandleRequest).
    /// </summary>
    internal delegate bool RootEventHandler(INCEventArgs args);
}
