using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;
using log4net;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Helper class to safely invoke event handlers with exception handling
    /// </summary>
    internal class EventsHelper
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnRaiseEvent(Delegate del, params object[] args)
        {
            var publisher = del;
            if(publisher != null)
            {
                InvokeDelegate(publisher, args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InvokeDelegate(Delegate publisher, object[] args)
        {
            // Each subscriber is invoked on its own, so one that throws is logged and the rest
            // still receive the event.
            Delegate[] subscribers = publisher.GetInvocationList();
            
            foreach(Delegate subscriber in subscribers)
            {
                try
                {
                    // Arguments bind by position and must match the handler's (sender, e)
                    // signature, or the call throws.
                    subscriber.DynamicInvoke(args);
                }
                catch( Exception ex )
                {
                    log.Error($"Exception in event handler: {subscriber.Method.Name}");
                    // DynamicInvoke wraps an exception thrown by the handler in a
                    // TargetInvocationException, so the handler's own message is in
                    // InnerException.
                    if(ex.InnerException != null)
                        log.Error($"  CAUSE: {ex.InnerException.Message}");
                    else
                        log.Error($"  Message: {ex.Message}");
                    log.Error($"  Full Stack: {ex.StackTrace}");
                }
            }
        }
    }

    /// <summary>
    /// Publishes NOAH events to the subscribed modules.
    /// </summary>
    public class EventPublisher : IEventPublisher
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly object _syncLock = new object();
        
        /// <summary>
        /// List of available events.
        /// </summary>
        private readonly EventHandlerList _subscriberList = new EventHandlerList();
        /// <summary>
        /// This object is the key for Notify in the list. Add, remove and lookup must all use the
        /// same instance.
        /// </summary>
        private readonly object _notifyEvent = new object();

        /// <summary>
        /// Adds or removes an event handler for a given event in a thread-safe mode. 
        /// </summary>
        public event EventHandler Notify
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock(_syncLock)
                {
                    _subscriberList.AddHandler(_notifyEvent, value);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock(_syncLock)
                {
                    _subscriberList.RemoveHandler(_notifyEvent, value);
                }
            }
        }

        /// <summary>
        /// Raises the event RaiseEvent(NOAH event oject) adding the NOAH context 
        /// information and remote information.
        /// </summary>
        /// <param name="args">NOAH event object</param>           
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseEvent(INCEventArgs args)
        {
            // A null args throws here, before any subscriber is called.
            log.Debug($"Event args' contents are EType: {args.EType} MessageID: {args.MessageID} CallerID: {args.CallerID} ToolID: {args.ToolID} " +
                      $"SystemID: {args.SystemID} Receiver: {args.Receiver} Cancel: {args.Cancel} ErrorNo: {args.ErrorNo} DBMode: {args.DBMode} " +
                      $"BlockStart: {args.BlockStart} BlockEnd: {args.BlockEnd} BlockKeys: {args.BlockKeys} WorkReq: {args.WorkReq} CallerContext: {args.CallerContext} " +
                      $"Data: {args.Data} Status: {args.Status} ToolName: {args.ToolName}");
            
            // Convert INCEventArgs to our NotifyEventArgs wrapper (with Description property required by ZoneViewer)
            var wrappedArgs = MapINCEventArgs(args);
            
            // Use EventsHelper to safely invoke with control over execution
            Delegate handler;
            // The combined delegate is read under the lock and invoked outside it. A handler that
            // subscribes or unsubscribes during delivery does not change this round and cannot
            // block on the lock.
            lock(_syncLock)
            {
                // Returns null when nobody has subscribed, so no event is delivered then.
                handler = _subscriberList[_notifyEvent];
            }
            if(handler != null)
            {
                // The publisher is passed as sender, followed by the wrapped arguments.
                EventsHelper.OnRaiseEvent(handler, this, wrappedArgs);
            }
        }

        /// <summary>
        /// Maps INCEventArgs to NotifyEventArgs, ensuring Description property works for ZoneViewer
        /// </summary>
        /// <param name="args">Original INCEventArgs from NOAH</param>
        /// <returns>NotifyEventArgs instance with proper Description property</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static NotifyEventArgs MapINCEventArgs(INCEventArgs args)
        {
            return new NotifyEventArgs(args);
        }
    }
}
