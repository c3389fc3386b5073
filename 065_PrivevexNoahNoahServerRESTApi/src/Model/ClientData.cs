/*
 * Holds the per-connection state the REST host keeps for one client, as the INoahClient used
 * during web api calls. It carries identity values (user, computer, IP address, process, version,
 * patient), an inactivity timer, and an event thread with its queue and reset events. Disposing
 * and Status are read and written under their own lock objects so that different threads see
 * current values. HTTPHeaders.GetClient finds instances by connection guid. ConnectionTimer
 * compares LastConnectionTimer with its interval to decide when to drop the connection. Dispose
 * runs InternalDispose once, which stops the timer, wakes and briefly waits for the event thread,
 * then sets DisconnectEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;

using NoahServerLib;
using System.Collections;
using System.Diagnostics;
using Privevex.Noah.Util;
using System.ServiceModel;

namespace Privevex.Noah.NoahServerRESTApi.Model
{
  /// <summary>
  /// ClientData object.  This handles interactions from server to client 
  /// </summary>
  public partial class ClientData : INoahClient
  {
    static Object _callContext = null;
    private static readonly Object _callContextLockObj = new object();

    /// <summary>
    /// Read and written only through Disposing, which takes disposingMonitor each time.
    /// </summary>
    bool disposing = false;
    Object disposingMonitor = new Object();
    /// <summary>
    /// Open streams keyed by guid; CloseOpenFiles closes each stream but leaves its entry in the
    /// dictionary.
    /// </summary>
    Dictionary<Guid, FileDescriptor> fileDescriptors = new Dictionary<Guid, FileDescriptor>();


    /// <summary>
    /// Starts at construction time. ConnectionTimer.connectionTimer_Elapsed removes the connection
    /// and its token once Now minus this value reaches the timer's interval. With a 60000 ms
    /// interval, a client last marked at time t is dropped at the first tick at or after t plus
    /// 60000 ms.
    /// </summary>
    DateTime lastConnectionTimer = DateTime.Now;
    /// <summary>
    /// Can hold the ConnectionTimer subclass, since it is a System.Timers.Timer; InternalDispose
    /// disables, disposes and clears it.
    /// </summary>
    System.Timers.Timer connectionTimer = null;

    Guid connectionGuid;

    /// <summary>
    /// Accessed through Status, which takes statusMonitor on each read and write.
    /// </summary>
    ClientStatusType status;
    Object statusMonitor = new Object();

    /// <summary>
    /// Implements the WCF INoahClient.CallContext property
    /// using Web CallContext instead (used as callback contexts in web
    /// api calls).
    /// </summary>
    public object CallContext
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        // HttpContext.Current belongs to the request being served on the calling thread, so the
        // value depends on which thread asks and is null on a thread with no request, such as a
        // timer callback.
        return HttpContext.Current;
      }
      // The setter discards the value, so the getter always reflects the current request.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Dispose of the object and any leftover files
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // Always passes true; the flag check inside InternalDispose makes every call after the first
      // do nothing.
      InternalDispose(true);
    }


    string ClientIdentifier  // used for debugging and logging
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        // Built with string concatenation, so a null user name shows as nothing: a computer name
        // "PC1" with no user name gives "PC1 - ".
        return ComputerName + " - " + UserName;
      }
    }

    // disposing flag prevents another call from coming in while we are trying to dispose,
    // since this could cause havoc
    /// <summary>
    /// Link to NoahRESTApi disposing flag
    /// </summary>
    public bool Disposing
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        bool myDisposing;
        lock (disposingMonitor)
        {
          myDisposing = this.disposing;
        }
        return myDisposing;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        lock (disposingMonitor)
        {
          this.disposing = value;
        }
      }
    }

    /// <summary>
    /// Lock object for disposing flag
    /// </summary>
    public Object DisposingMonitor { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return disposingMonitor; } }

    /// <summary>
    /// Order matters here. The timer is disabled and released first so it raises no more elapsed
    /// events. Then the exit event is signalled, the event thread is woken and joined, and its
    /// references are dropped. Any exception in these steps is swallowed, so DisconnectEvent is
    /// still set at the end.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void InternalDispose(bool isdisposing)
    {
      // only dispose once!
      if (!Disposing)
      {
        // Set before any cleanup, so a later call that reads Disposing as true returns at once.
        Disposing = true;

        System.Diagnostics.Trace.WriteLine($"Disposing Client {this.ClientIdentifier}");
        Log.Information($"Disposing Client {this.ClientIdentifier}");
        try
        {
          if (ConnectionTimer != null)
          {
            ConnectionTimer.Enabled = false;
            ConnectionTimer.Dispose();
            ConnectionTimer = null;
          }
          if (ExitEventThread != null)
          {
            ExitEventThread.Set();
          }
          if (EventThread != null)
          {
            // postEvent is the field behind PostEvent. Setting it wakes a thread waiting on it.
            // Join then waits at most 1000 ms, and the thread and queue references are cleared
            // whether or not the thread has ended.
            postEvent.Set();
            EventThread.Join(1000);

            EventThread = null;
            EventQueue = null;
          }
        }
        catch { }

        // Runs after the try block, so it is reached even when a cleanup step threw.
        DisconnectEvent.Set();
      }
    }
    //
    // link some functionality to NoahRESTApi client data
    //

    /// <summary>
    /// Link to NoahRESTApi status field
    /// </summary>
    public ClientStatusType Status
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        ClientStatusType status;

        // Copies the value inside the lock and returns the copy, the same pattern as Disposing.
        lock (statusMonitor)
        {
          status = this.status;
        }
        return status;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        lock (statusMonitor)
        {
          this.status = value;
        }
      }
    }

    /// <summary>
    /// Link NoahRESTApi to notification mechanism.
    /// This will queue an event to be sent to clients.
    /// </summary>
    /// <param name="args">NotifyEvent argument</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Notify(NotifyEventArgs args)
    {
      // Passes the event on to NotifyEvent, with this client as the first argument.
      NotifyEvent(this, args);
    }


    /// <summary>
    /// Load a file from server.
    /// </summary>
    /// <param name="fileName">Filename to load</param>
    /// <returns>Byte array of file data</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] LoadFile(string fileName)
    {
      byte[] buf = null;
      // Opens the file read-only and sizes the buffer to the stream length. The using block closes
      // the stream even if Read throws. A missing or locked file makes File.OpenRead throw to the
      // caller.
      using (var stream = File.OpenRead(fileName))
      {
        buf = new byte[stream.Length];
        stream.Read(buf, 0, buf.Length);
      }
      return buf;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void CloseOpenFiles()
    {
      foreach (var file in fileDescriptors.Values)
      {
        try
        {
          // Each close has its own try, so one failing stream does not keep the rest from being
          // closed.
          file.Stream.Close();
        }
        catch { }
      }
    }

    /// <summary>
    /// Defaults to true until set.
    /// </summary>
    private bool enableUserLimit = true;
    public bool EnableUserLimit
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return enableUserLimit; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { enableUserLimit = value; }
    }
    int remoteProcessID;
    /// <summary>
    /// Client process identifier
    /// </summary>
    public int RemoteProcessID
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return remoteProcessID;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        remoteProcessID = value;
      }
    }
    /// <summary>
    /// Starts as an empty string, like clientVersion and computerName, so these read as "" rather
    /// than null until assigned.
    /// </summary>
    string iPAddress = "";
    /// <summary>
    /// Client IP Address (v4)
    /// </summary>
    public string IPAddress
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return iPAddress;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        iPAddress = value;
      }
    }
    /// <summary>
    /// Connection identifier
    /// </summary>
    public Guid ConnectionGUID
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return connectionGuid;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        connectionGuid = value;
      }
    }

    string clientVersion = "";
    /// <summary>
    /// Client version string
    /// </summary>
    public string ClientVersion
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return clientVersion;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        clientVersion = value;
      }
    }
    string computerName = "";
    /// <summary>
    /// Client Computer Name
    /// </summary>
    public string ComputerName
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return computerName;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        computerName = value;
      }
    }

    int userID;
    /// <summary>
    /// User identifier
    /// </summary>
    public int UserID
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return userID;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        userID = value;
      }
    }
    /// <summary>
    /// Starts null, unlike the other string fields, which starts as "" in ClientIdentifier's text.
    /// </summary>
    string userName;
    /// <summary>
    /// User Login Name
    /// </summary>
    public string UserName
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return userName;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        userName = value;
      }
    }

    int patientID;
    /// <summary>
    /// Active patient identifier
    /// </summary>
    public int PatientID
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return patientID;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        patientID = value;
      }
    }

    /// <summary>
    /// Track the last connection timer
    /// </summary>
    public DateTime LastConnectionTimer { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => lastConnectionTimer; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => lastConnectionTimer = value; }

    /// <summary>
    /// Stays DateTime.MinValue until LastPing is set.
    /// </summary>
    DateTime lastPing = DateTime.MinValue;

    /// <summary>
    /// Last time a ping was received from this client
    /// </summary>
    public DateTime LastPing { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => lastPing; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => lastPing = value; }

    /// <summary>
    /// Timer thread activity
    /// </summary>
    public System.Timers.Timer ConnectionTimer { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => connectionTimer; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => connectionTimer = value; }

    /// <summary>
    /// Assigned from outside through EventThread; InternalDispose joins it for at most 1000 ms and
    /// then clears it.
    /// </summary>
    System.Threading.Thread eventThread = null;

    /// <summary>
    /// Thread and queue to handle event notifications.
    /// This same thread reads PostEvent and writes to CompleteEvent
    /// </summary>
    public System.Threading.Thread EventThread { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => eventThread; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => eventThread = value; }

    /// <summary>
    /// Queue&lt;T&gt; is not thread-safe, so any code that shares it between the event thread and
    /// other threads has to lock around it; InternalDispose clears it.
    /// </summary>
    Queue<NotifyEventArgs> eventQueue = null;

    /// <summary>
    /// Event queue thread and queue to handle event notifications.
    /// </summary>
    public Queue<NotifyEventArgs> EventQueue { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => eventQueue; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => eventQueue = value; }

    /// <summary>
    /// An AutoResetEvent releases one waiting thread for each Set and then resets itself.
    /// </summary>
    AutoResetEvent exitEventThread = null;

    /// <summary>
    /// Callback reset event queue
    /// </summary>
    public AutoResetEvent ExitEventThread { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => exitEventThread; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => exitEventThread = value; }

    AutoResetEvent postEvent = null;

    /// <summary>
    /// Callback finish event queue
    /// </summary>
    public AutoResetEvent PostEvent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => postEvent; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => postEvent = value; }

    /// <summary>
    /// Starts null and is set last by InternalDispose, after the timer and event thread are
    /// handled.
    /// </summary>
    AutoResetEvent disconnectEvent = null;

    /// <summary>
    /// Callback disconnect event queue
    /// </summary>
    public AutoResetEvent DisconnectEvent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => disconnectEvent; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => disconnectEvent = value; }
  }

}
