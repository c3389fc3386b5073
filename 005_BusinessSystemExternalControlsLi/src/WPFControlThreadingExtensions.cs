using System;
using System.Windows.Threading;
using System.Threading;

namespace BusinessSystemExternalControlsLibrary
{
	public static class WPFControlThreadingExtensions
	{
		/// <summary>
		/// A null dispatcher throws NullReferenceException. Invoke blocks the caller until dotIt
		/// has run. On the dispatcher's own thread, priority is ignored and dotIt runs at once.
		/// </summary>
		public static void InvokeIfRequired(this Dispatcher disp, Action dotIt, DispatcherPriority priority)
		{
			// if Dispatcher thread is not the currently running thread
			if (disp.Thread != Thread.CurrentThread)
			{
				// Bring the control's creation thread to run
				// the delegate.
				disp.Invoke(priority, dotIt);
			}
			else
			{
				// The Dispatcher thread is the currently
				// running thread so
				// we can directly call the delegate
				dotIt();
			}
		}
	}
}
