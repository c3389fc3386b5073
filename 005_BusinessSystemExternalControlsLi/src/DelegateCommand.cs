using System;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows;

namespace BusinessSystemExternalControlsLibrary
{
	/// <summary>
	/// DelegateCommand is a general implementation of ICommand that exposes delegates for binding.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class DelegateCommand<T> : ICommand
	{
		#region Member variables

		#region private readonly System.Action<T> executeMethod;
		private readonly System.Action<T> executeMethod;
		#endregion

		#region private readonly Func<T, bool> canExecuteMethod;
		private readonly System.Func<T, bool> canExecuteMethod;
		#endregion

		#region Dispatcher dispatcher;
		private readonly Dispatcher dispatcher;
		#endregion

		#endregion

		#region Constructors

		#region public DelegateCommand(Action<T> executeMethod)
		/// <summary>
		/// Create a DelegateCommand<T> that can always execute; it does not listen for CommandManager.RequerySuggestion events.
		/// </summary>
		/// <param name="executeMethod"></param>
		public DelegateCommand(System.Action<T> executeMethod)
			: this(executeMethod, null, false) { ;}
		#endregion

		#region public DelegateCommand(Action<T> executeMethod, bool registerForCommandManager)
		/// <summary>
		/// Create a DelegateCommand<T>, optionally registering it to listen for CommandManager.RequerySuggestion events.
		/// </summary>
		/// <param name="executeMethod"></param>
		/// <param name="registerForCommandManager">If true, will register this command instance to listen for CommandManager.RequerySuggestion events.</param>
		public DelegateCommand(System.Action<T> executeMethod, bool registerForCommandManager)
			: this(executeMethod, null, registerForCommandManager) { ;}
		#endregion

		#region public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool registerForCommandManager)
		/// <summary>
		/// Create a DelegateCommand<T>, optionally specifying whether to register it to listen for CommandManager.RequerySuggestion events.
		/// </summary>
		/// <param name="executeMethod"></param>
		/// <param name="canExecuteMethod"></param>
		/// <param name="registerForCommandManager">If true, will register this command instance to listen for CommandManager.RequerySuggestion events.</param>
		public DelegateCommand(System.Action<T> executeMethod, System.Func<T, bool> canExecuteMethod, bool registerForCommandManager)
		{
			if (executeMethod == null && canExecuteMethod == null)
			{
				throw new ArgumentNullException("executeMethod", "Both the executeMethod and the canExecuteMethod delegates cannot be null");
			}

			this._registerForCommandManager = registerForCommandManager;

			this.executeMethod = executeMethod;
			this.canExecuteMethod = canExecuteMethod;

			// attempt to determine the current thread dispatcher
			if (Application.Current != null)
			{
				this.dispatcher = Application.Current.Dispatcher;
			}

			// setup registration with command manager
			if (this._registerForCommandManager == true && this.dispatcher != null)
			{
				this.dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate
				{
					// trigger the canExecute check (which will turn on/off the relevant UI bindings)
					RaiseCanExecuteChanged();

					return null;
				}), null);
			}
		}
		#endregion
		#endregion

		#region Public methods

		#region CanExecute
		/// <summary>
		/// returns true if canExecuteMethod is null,
		/// otherwise the result of canExecuteMethod
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public bool CanExecute(T parameter)
		{
			if (this.canExecuteMethod == null)
			{
				return true;
			}

			return canExecuteMethod(parameter);
		}
		#endregion

		#region Execute
		/// <summary>
		/// executes the method passed in the constructor
		/// if executeMethod is null, method just returns (no error check)
		/// </summary>
		/// <param name="parameter"></param>
		public void Execute(T parameter)
		{
			if (executeMethod == null)
			{
				return;
			}

			executeMethod(parameter);
		}
		#endregion
		#endregion

		#region ICommand Members Explicit

		#region bool ICommand.CanExecute(object parameter)
		bool ICommand.CanExecute(object parameter)
		{
			return this.CanExecute((T)parameter);
		}
		#endregion

		#region _canExecuteChanged
		protected event EventHandler _canExecuteChanged;
		#endregion

		#region public event EventHandler CanExecuteChanged
		public event EventHandler CanExecuteChanged
		{
			add
			{
				// only add command manager event hook if this command instance has been registered for it
				if (this._registerForCommandManager == true)
				{
					CommandManager.RequerySuggested += value;
				}
				this._canExecuteChanged += value;
			}
			remove
			{
				// only remove command manager event hook if this command instance has been registered for it
				if (this._registerForCommandManager == true)
				{
					CommandManager.RequerySuggested -= value;
				}
				this._canExecuteChanged -= value;
			}
		}
		#endregion

		#region void ICommand.Execute(object parameter)
		void ICommand.Execute(object parameter)
		{
			this.Execute((T)parameter);
		}
		#endregion

		#region RaiseCanExecuteChanged
		/// <summary>
		/// raises the _canExecuteChanged event
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			OnCanExecuteChanged();
		}
		#endregion

		#region OnCanExecuteChanged
		protected virtual void OnCanExecuteChanged()
		{
			EventHandler handler = this._canExecuteChanged;

			// if there are registered listeners, call their execute methods
			if (handler != null)
			{
				// if we have our Dispatcher and that dispatcher's thread doesnt have access
				if (this.dispatcher != null && this.dispatcher.CheckAccess() == false)
				{
					// make bit thread safe through dispatcher
					// BeginInvoke is used to avoid blocking the calling thread
					this.dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(OnCanExecuteChanged));
					return;
				}

				// fire event
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#endregion

		#region Properties

		#region bool _registerForCommandManager;
		bool _registerForCommandManager;
		#endregion

		#endregion
	}
}
