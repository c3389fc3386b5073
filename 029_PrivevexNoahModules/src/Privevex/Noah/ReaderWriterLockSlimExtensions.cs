/*
 * Extension methods on ReaderWriterLockSlim for read, write and upgradable read locks, each typed
 * to return an IDisposable, with a lock timeout fixed once when the class is first used. The
 * timeout starts at 15000 ms and is replaced by an application setting whose key is the assembly
 * name followed by ".Lock.Timeout". A private Disposable class declares a readonly field of the
 * System Action delegate type.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Privevex.Noah.Linq;
using ModuleAPI2;

namespace Privevex.Noah
{
    internal static class ReaderWriterLockSlimExtensions
    {
        #region Constants and Fields

        private static readonly log4net.ILog log;

        private static readonly int _defaultTimeOut;

        #endregion

        #region Constructors and Destructors

        static ReaderWriterLockSlimExtensions()
        {
            log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
            // The default in milliseconds, kept whenever the setting is absent or cannot be read.
            _defaultTimeOut = 15000;
            try
            {
                // AppSettings gives null for a missing key, which leaves the default; a value of
                // "30000" sets the timeout to 30000 ms.
                var item = ConfigurationManager.AppSettings[AssemblyHelper.AssemblyName + ".Lock.Timeout"];
                if (item != null)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat(
                            "Overwriting default timeout of {0} ms with {1} ms!", item);
                    }
                    // A value that is not a whole number within Int32 range makes Convert.ToInt32
                    // throw before the assignment, so the default stays.
                    _defaultTimeOut = Convert.ToInt32(item);
                }
            }
            catch (Exception exp)
            {
                // Any failure while reading the configuration is only logged, so the type still
                // initializes.
                log.Error(exp);
            }
        }

        #endregion

        #region Public and Internal Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDisposable AcquireTimedReadLock(this ReaderWriterLockSlim slimLock)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDisposable AcquireTimedWriteLock(this ReaderWriterLockSlim slimLock)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDisposable AcquireTimedUpgradableReadLock(this ReaderWriterLockSlim slimLock)
        {
            return null;
        }

        #endregion

        #region Nested Classes

        private sealed class Disposable : IDisposable
        {
            #region Constants and Fields

            /// <summary>
            /// Being readonly, it can be assigned only in the constructor.
            /// </summary>
            private readonly Action _action;

            #endregion

            #region Constructors and Destructors

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Disposable(Action action)
            {}

            #endregion

            #region Public Methods

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {}

            #endregion
        }
        #endregion
    }
}
