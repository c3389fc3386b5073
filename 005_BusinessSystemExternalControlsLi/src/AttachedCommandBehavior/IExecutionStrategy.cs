using System;
using System.Windows;

namespace BusinessSystemExternalControlsLibrary.AttachedCommandBehavior
{
    /// <summary>
    /// This interface defines a command execution strategy.
    /// </summary>
    public interface IExecutionStrategy
    {
        /// <summary>
        /// parameter is whatever the event side supplies. Each strategy decides whether to use it.
        /// </summary>
        void Execute(object parameter);
    }

    /// <summary>
    /// This execution strategy implementation executes a command
    /// </summary>
    public class CommandExecutionStrategy : IExecutionStrategy
    {
        /// <summary>
        /// Gets or sets the behavior associated with this strategy
        /// </summary>
        public CommandBehaviorBinding Behavior { get; set; }
        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // Behavior must be set before any bound event fires.
            if (Behavior == null)
            {
                throw new InvalidOperationException("Behavior property cannot be null when executing a strategy");
            }
            //call the command with the command parameter
            //alternatively, we could have tried to use the parameter
            if (Behavior.Command.CanExecute(Behavior.CommandParameter))
            {
                // The event argument is ignored; CommandParameter is used instead. If CanExecute
                // is false, the event is dropped without notice.
                Behavior.Command.Execute(Behavior.CommandParameter);
            }
        }
    }
    
    /// <summary>
    /// This execution strategy implementation calls an action
    /// </summary>
    public class ActionExecutionStrategy : IExecutionStrategy
    {
        public CommandBehaviorBinding Behavior { get; set; }
        /// <summary>
        /// Calls the associated action
        /// </summary>
        public void Execute(object parameter)
        {
            // There is no null check here, so Behavior and its Action must both be set, or this
            // throws.
            Behavior.Action.Invoke(parameter);
        }
    }
}
