using System;
using System.Diagnostics.CodeAnalysis;
using log4net;

namespace Privevex.Utility
{
    /// <summary>
    /// Times a block of code and if the time elapsed is greater than the specified warning level
    /// a message is written to the log file.
    /// </summary>
    public sealed class RegionTimer : IDisposable
    {
        #region Member Variables
        /// <summary>
        /// One logger for all timers, named after this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Started when the timer is created and read on dispose, so the measured time covers the
        /// whole using block.
        /// </summary>
        private System.Diagnostics.Stopwatch stopwatch;
        /// <summary>
        /// In milliseconds; only regions taking longer than this are logged.
        /// </summary>
        private long _warningLevel;
        private string _regionName;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RegionTimer"/> class with the name of the region.
        /// </summary>
        /// <param name="name">
        /// The name of the region.
        /// </param>
        public RegionTimer(string name) : this(name, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionTimer"/> class with the name and warning level of the region.
        /// </summary>
        /// <param name="name">
        /// The name of the region.
        /// </param>
        /// <param name="warningLevel">
        /// The warning level (in milliseconds).
        /// </param>
        public RegionTimer(string name, long warningLevel)
        {
            _regionName = name;
            _warningLevel = warningLevel;
            stopwatch = System.Diagnostics.Stopwatch.StartNew();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases resources held by the <see cref="RegionTimer"/>.
        /// </summary>
        /// <param name="disposed">
        /// True when called from <see cref="Dispose()"/>.
        /// </param>
        private void Dispose(bool disposed)
        {
            if (stopwatch == null)
                return;
            stopwatch.Stop();
            if (stopwatch.ElapsedMilliseconds > _warningLevel)
                log.WarnFormat("Region '{0}' took {1} ms (warning level {2} ms).", _regionName, stopwatch.ElapsedMilliseconds, _warningLevel);
            stopwatch = null;
        }
        #endregion
    }
}
