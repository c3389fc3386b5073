/*
 * Declares the single callback method, which receives an INotifyEventArgs argument.
 */
using System.Runtime.InteropServices;
using NoahServerLib;

namespace NoahServerProxy
{
    [ComVisible(false)]
    public interface IServerEvents
    {
        void Notify(INotifyEventArgs Args);
    }
}
