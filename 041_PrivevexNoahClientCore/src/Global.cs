using System;
using System.Threading;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// The client core's one root: set by ClientApp.Start, cleared by ClientApp.Stop (null before and
    /// after).
    /// </summary>
    public static class Global
    {
        public static ClientRoot g_Root;
    }

    /// <summary>
    /// State the client core's threads share.
    /// </summary>
    internal static class GlobalValues
    {
        /// <summary>
        /// Set while the client leaves the server (stop, standby): server notices still queued are
        /// dropped.
        /// </summary>
        public static volatile bool Disconnecting;
    }

    internal static class Utilities
    {
        /// <summary>
        /// The server's clock; the local one while no server is connected.
        /// </summary>
        public static DateTime GetServerTime()
        {
            ClientRoot root = Global.g_Root;
            return root == null ? DateTime.Now : root.ServerTime;
        }

        public static void Disposable(object o)
        {
            IDisposable d = o as IDisposable;
            if (d != null)
                d.Dispose();
        }
    }

    /// <summary>
    /// The client core's reader/writer lock: the applications' calls read, suspend and resume write.
    /// Each enter gets a sequence number, logged with its exit. A timeout of -1 waits for ever.
    /// </summary>
    public class Lock
    {
        public static readonly Lock dl = new Lock();

        private readonly ReaderWriterLockSlim m_Lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private int m_Seq;

        public void EnterReadLock(int InstanceID, string ID, out int Seq, int TimeoutMillis, string Info)
        {
            Seq = Interlocked.Increment(ref m_Seq);
            if (!m_Lock.TryEnterReadLock(TimeoutMillis))
                throw new NCLockObtain(TimeoutMillis / 1000, ID);
            Trace("read lock", InstanceID, ID, Seq, Info);
        }

        public void ExitReadLock(int InstanceID, string ID, int Seq)
        {
            m_Lock.ExitReadLock();
            Trace("read unlock", InstanceID, ID, Seq, null);
        }

        public void EnterWriteLock(int InstanceID, string ID, out int Seq, int TimeoutMillis, string Info)
        {
            Seq = Interlocked.Increment(ref m_Seq);
            if (!m_Lock.TryEnterWriteLock(TimeoutMillis))
                throw new NCLockObtain(TimeoutMillis / 1000, ID);
            Trace("write lock", InstanceID, ID, Seq, Info);
        }

        public void ExitWriteLock(int InstanceID, string ID, int Seq)
        {
            m_Lock.ExitWriteLock();
            Trace("write unlock", InstanceID, ID, Seq, null);
        }

        private static void Trace(string What, int InstanceID, string ID, int Seq, string Info)
        {
            if (log4net.l.log.IsDebugEnabled)
                log4net.l.log.DebugFormat("[LCK]{0} #{1} ID={2} {3} {4}", What, Seq, InstanceID, ID, Info);
        }
    }
}
