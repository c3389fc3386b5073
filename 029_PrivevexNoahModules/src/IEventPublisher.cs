/*
 * Exposes one Notify event with plain EventHandler arguments.
 */
namespace Privevex.Noah.Modules
{
    using System;

    internal interface IEventPublisher
    {
        event EventHandler Notify;
    }
}
