/*
 * A timing helper, shaped as IDisposable so it can wrap a task in a using block. Each instance
 * gets its own stopwatch, and Dispose() forwards to the private Dispose(true). The constructors,
 * LogMessage and Dispose(bool) have empty bodies.
 */
using System;
using System.Diagnostics;
using log4net;

namespace NoahDatabaseCore.AdvancedSearch
{
    internal class TaskTimer : IDisposable
    {
        #region Fields

        private readonly Action<string> _writer;
        private readonly string _taskName;

        /// <summary>
        /// The field initializer runs before the body of every constructor overload, so each one
        /// gets a stopwatch.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();

        #endregion Fields

        #region Constructors

        public TaskTimer()
        {
        }

        private static void LogMessage(string message)
        {
        }

        public TaskTimer(Action<string> writer)
        {
        }

        public TaskTimer(string regionName)
        {
        }

        public TaskTimer(Action<string> writer, string regionName)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// On Dispose, get elapsed time since construction.
        /// </summary>
        public void Dispose()
        {
            // Passing true follows the usual Dispose(bool) pattern for an explicit call.
            Dispose(true);
        }

        /// <summary>
        /// Logic for disposing of the timer.
        /// </summary>
        /// <param name="disposed"></param>
        private void Dispose(bool disposed)
        {
        }

        #endregion Methods
    }
}
