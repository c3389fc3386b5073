/*
 * Declares two Task-returning sends: a text message and a Guid.
 */
using System;
using System.Threading.Tasks;

namespace SignalREvents
{
    public interface IEventHub
    {
        Task SendEvent(String message);
        Task  SendConnectionGuid(Guid connectionGuid);
    }
}
