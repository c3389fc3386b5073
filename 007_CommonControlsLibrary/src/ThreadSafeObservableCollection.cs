namespace CommonControlsLibrary
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows.Threading;
	using System.Collections.ObjectModel;
	using System.Threading;
	using log4net;
        using BusinessSystemExternalControlsLibrary;


	/// <summary>
	/// A thread-safe observable collection.
	/// </summary>
	/// <typeparam name="T">Type of items contained in the collection</typeparam>
	public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Dispatcher
		/// </summary>
		private Dispatcher _dispatcher;
		/// <summary>
		/// A Reader Writer Lock Slim provides a lock that is useful for guarding resources that many threads need to read but that only one thread needs to write.
		/// More info: http://msdn.microsoft.com/en-us/library/system.threading.readerwriterlockslim.aspx
		/// </summary>
		private ReaderWriterLockSlim _lock;
		/// <summary>
		/// To notify or suppress the notification
		/// </summary>
		private bool _suppressNotification = false;

		/// <summary>
		/// Constructor to use dispatcher and Reader Writer lock
		/// </summary>
		public ThreadSafeObservableCollection()
			: base()
		{
			// Captures the creating thread's dispatcher; create the list on the UI thread so
			// changes are marshalled there.
			_dispatcher = Dispatcher.CurrentDispatcher;
			_lock = new ReaderWriterLockSlim();
		}

		/// <summary>
		/// Constructor to start with a list
		/// </summary>
		/// <param name="collection">The list to start with</param>
		public ThreadSafeObservableCollection(IEnumerable<T> collection)
			: base(collection)
		{
			_dispatcher = Dispatcher.CurrentDispatcher;
			_lock = new ReaderWriterLockSlim();
		}

		/// <summary>
		/// Called by base class ObservableCollection when the list is cleared;
		/// raises a CollectionChanged event to any listeners.
		/// </summary>
		protected override void ClearItems()
		{
			try
			{
                // Send priority runs the clear ahead of pending DataBind inserts queued on the
                // same dispatcher.
                _dispatcher.InvokeIfRequired(() =>
				{
					_lock.EnterWriteLock();
					try
					{
						base.ClearItems();
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}, DispatcherPriority.Send);
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed, so a caller never sees an exception from
				// Clear.
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ThreadSafeObservableCollection.ClearItems() " + ex);
			}
		}

		/// <summary>
		/// Called by base class ObservableCollection when an item is added to list;
		/// raises a CollectionChanged event to any listeners.
		/// </summary>
		/// <param name="index">Index to insert</param>
		/// <param name="item">Item of type T to insert</param>
		protected override void InsertItem(int index, T item)
		{
			try
			{
                _dispatcher.InvokeIfRequired(() =>
				{
					// Out-of-range inserts are silently ignored instead of throwing; index equal
					// to Count appends.
					if (index > this.Count)
					{
						return;
					}
					_lock.EnterWriteLock();
					try
					{
						base.InsertItem(index, item);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}, DispatcherPriority.DataBind);
			}
			catch (Exception ex)
			{
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ThreadSafeObservableCollection.InsertItem() " + ex);
			}
		}

		/// <summary>
		/// Called by base class ObservableCollection when an item is to be moved within the list;
		/// raises a CollectionChanged event to any listeners.
		/// </summary>
		/// <param name="oldIndex">Old index</param>
		/// <param name="newIndex">New index</param>
		protected override void MoveItem(int oldIndex, int newIndex)
		{
			/// <summary>
			/// looks compile-time safe, but throws an exception at runtime
			/// fix use of base.Count;  
			/// </summary>
            _dispatcher.InvokeIfRequired(() =>
			{
				// Count is read under the read lock, but the move below takes a separate write
				// lock, so the two are not atomic.
				_lock.EnterReadLock();
				int count = this.Count; //Count in a read lock
				_lock.ExitReadLock();

				//Validate arguments (after lock!)
				if ((oldIndex >= count) || (newIndex >= count) || (oldIndex == newIndex))
				{
					return;
				}

				//Do the operation (using the base class, which doesn't use any lock)
				_lock.EnterWriteLock();
				try
				{
					base.MoveItem(oldIndex, newIndex);
				}
				finally
				{
					_lock.ExitWriteLock();
				}
			}, DispatcherPriority.DataBind);

		}

		/// <summary>
		///  Called by base class ObservableCollection when an item is to be removed from list;
		///  raises a CollectionChanged event to any listeners.
		/// </summary>
		/// <param name="index">Index to be removed from</param>
		protected override void RemoveItem(int index)
		{
			try
			{
                _dispatcher.InvokeIfRequired(() =>
				{
					// Indexes at or past Count are ignored without error.
					if (index >= this.Count)
					{
						return;
					}
					_lock.EnterWriteLock();
					try
					{
						base.RemoveItem(index);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}, DispatcherPriority.DataBind);
			}
			catch (Exception ex)
			{
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ThreadSafeObservableCollection.RemoveItem() " + ex);
			}
		}

        /// <summary>
        /// Called by base class ObservableCollection when an item is set in list;
        /// raises a CollectionChanged event to any listeners.
        /// </summary>
        /// <param name="index">Index of the item to replace</param>
        /// <param name="item">item to be set</param>
		protected override void SetItem(int index, T item)
		{
            _dispatcher.InvokeIfRequired(() =>
			{
				// No bounds check here, so a bad index throws out of this method, which has no
				// catch.
				_lock.EnterWriteLock();
				try
				{
					base.SetItem(index, item);
				}
				finally
				{
					_lock.ExitWriteLock();
				}
			}, DispatcherPriority.DataBind);
		}

        /// <summary>
        /// Raises the CollectionChanged event to any listeners.
        /// </summary>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// While AddRange runs, per-item events are dropped and one Reset event is raised at
			// the end instead.
			if (!_suppressNotification)
			{
				base.OnCollectionChanged(e);
			}
		}

        /// <summary>
        /// Converts the collection of items to an array.
        /// </summary>
        /// <returns>Type T thread safe array</returns>
		public T[] ToSyncArray()
		{
			_lock.EnterReadLock();
			try
			{
				// Count and the copy happen under one read lock; writers that take the write lock
				// cannot change the list in between.
				T[] lst = new T[Count];
				//reader lock for use list in copyto()
				base.CopyTo(lst, 0);
				return lst;
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

        /// <summary>
        /// Copies a range of items from the collection to a compatible one-dimensional
        /// array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="list">IEnumerable list to add</param>
		public void AddRange(IEnumerable<T> list)
		{
			try
			{
				if (list == null)
					throw new ArgumentNullException("list");

				// If an Add throws, the catch clears the flag so later changes raise events again.
				_suppressNotification = true;

				foreach (T item in list)
				{
					Add(item);
				}

				_suppressNotification = false;

				//call base class to notify that collection changed
				_dispatcher.InvokeIfRequired(() =>
				{
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				}, DispatcherPriority.DataBind);
			}
			catch (Exception ex)
			{
				_suppressNotification = false;
				log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
				logger.Error("CommonControlsLibrary.ThreadSafeObservableCollection.AddRange() " + ex);
			}
		}



	}
}
