using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;

namespace Privevex.Utility
{
    /// <summary>
    /// 這個類將開啟並鎖定一個GLOBAL MUTEX
    /// </summary>
    public sealed class GlobalLock : IDisposable
    {
        #region Member Variables
        /// <summary>
        /// 指出目前的運行執行緒是否為mutex的初始擁有者。
        /// </summary>
        private bool _initiallyOwned;
        /// <summary>
        /// 指出具名的mutex是否是被該GlobalLock建構函數所定義的。
        /// 如果這個值是true就代表是創建了一個新的mutex，否則就是打開一個
        /// 已經存在的具名mutex。
        /// </summary>
        private bool _createdNew;
        /// <summary>
        /// 要新建的mutex名稱。
        /// </summary>
        private string _mutexName;
        /// <summary>
        /// 操作多少時間算是timeout。
        /// </summary>
        private int _timeout;
        /// <summary>
        /// Mutex的實例。這是將用來做為同步開啟和存取settings檔案的物件。
        /// </summary>
        private Mutex _mLocked;
        /// <summary>
        /// Mutex的安全設定。
        /// </summary>
        private readonly MutexSecurity _mutexSecurity;
        /// <summary>
        /// Mutex的存取規則.
        /// </summary>
        private readonly MutexAccessRule _mutexAcccessRule;
        /// <summary>
        /// Milliseconds waited for the mutex when no timeout is given.
        /// </summary>
        private const int DefaultTimeout = 30000;
        #endregion

        #region Constructors
        /// <summary>
        /// Prevent the parameterless constructor from being called within the object.
        /// </summary>
        private GlobalLock()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLock"/> class with a unique mutex name.
        /// </summary>
        /// <param name="mutexName">
        /// The unique name of the global mutex.
        /// </param>
        public GlobalLock(string mutexName) : this(mutexName, DefaultTimeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLock"/> class with a unique mutex name and timeout.
        /// </summary>
        /// <param name="mutexName">
        /// The unique name of the global mutex.
        /// </param>
        /// <param name="timeout">
        /// The period in time where a thread will wait to aquire a mutex before resorting
        /// to a timeout.
        /// </param>
        public GlobalLock(string mutexName, int timeout)
        {
            _mutexName = mutexName;
            _timeout = timeout;
            // Everyone may wait on and release the mutex, so processes of other users share it.
            _mutexAcccessRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                    MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
            _mutexSecurity = new MutexSecurity();
            _mutexSecurity.AddAccessRule(_mutexAcccessRule);
            GetLock();
        }
        #endregion

        #region Private/Protected Methods
        /// <summary>
        /// This method will gain ownership of the GLOBAL MUTEX
        /// </summary>
        private void GetLock()
        {
            _mLocked = new Mutex(true, _mutexName, out _createdNew, _mutexSecurity);
            _initiallyOwned = _createdNew;
            if (_initiallyOwned)
                return;
            try
            {
                if (!_mLocked.WaitOne(_timeout, false))
                {
                    _mLocked.Close();
                    _mLocked = null;
                    throw new GlobalLockTimeoutException("Timeout waiting for the global mutex '" + _mutexName + "'.");
                }
            }
            catch (AbandonedMutexException)
            {
                // The former owner ended without releasing it; this thread owns the mutex now.
            }
        }

        /// <summary>
        /// Called from Dispose so the release of the mutex is kept in one place.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_mLocked == null)
                return;
            _mLocked.ReleaseMutex();
            _mLocked.Close();
            _mLocked = null;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 這是IDisposable介面的實作
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
