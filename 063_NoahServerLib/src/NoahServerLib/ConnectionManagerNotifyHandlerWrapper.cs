/*
 * Relays each notification to every subscriber asynchronously, so a slow or throwing handler
 * blocks neither the caller nor the other handlers.
 */
using System;

namespace NoahServerLib
{
	/// <summary>
	/// 中继Nodes类型消息的处理，并提供支持跨应用程序域的远程调用。
	/// </summary>
	public class ConnectionManagerNotifyHandlerWrapper:MarshalByRefObject
	{
		private ConnectionManagerNotifyHandler cv;
		public event ConnectionManagerNotifyHandler connectionManagerNotifyForwarder
		{
			add
			{
				cv += value;
			}
			remove
			{
				cv -= value;
			}
		}

		/// <summary>
		/// Returning null gives the remoting object an unlimited lease, so it is not reclaimed
		/// while other application domains still hold it.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			return null;
		}
		
		/// <param name="args">ConnectionManagerEventArgs</param>
		public void Notify(ConnectionManagerEventArgs args)
		{
			// Copying the field first means a concurrent unsubscribe cannot null it between the
			// check and the loop.
			ConnectionManagerNotifyHandler handler = cv;
			if (handler == null)
			{
				return;
			}
			foreach (ConnectionManagerNotifyHandler single in handler.GetInvocationList())
			{
				single.BeginInvoke(args, new AsyncCallback(ThisAsyncCallback), null);
			}
		}
		private void ThisAsyncCallback(IAsyncResult ar)
		{
			// Ends the call so its resources are released; a subscriber's failure stays with it.
			try
			{
				((ConnectionManagerNotifyHandler)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate).EndInvoke(ar);
			}
			catch (Exception)
			{
			}
		}
	}
}
