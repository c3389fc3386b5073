using System;
using System.Linq;
using System.Timers;

namespace Privevex.Noah.NoahServerRESTApi.Model
{
  /// <summary>
  /// Attaches ClientData structure to a System.Timers.Timer
  /// this will allow the connection to be accessed directly from the timer.
  /// </summary>
  internal class ConnectionTimer : System.Timers.Timer
  {

    ClientData clientData;
    int interval; // keep interval thread separate, so we don't get race condition with ClientData

    /// <summary>
    /// CTOR
    /// </summary>
    /// <param name="clientData">ClientData reference</param>
    /// <param name="interval">Timer interval</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ConnectionTimer(ClientData clientData, int interval)
      : base(interval)
    {
      // The same interval is the base timer's firing period and the idle limit checked in
      // connectionTimer_Elapsed.
      this.clientData = clientData;
      this.interval = interval;
    }

    /// <summary>
    /// Handle timer callback
    /// </summary>
    /// <param name="sender">Timer</param>
    /// <param name="e">Event args</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void connectionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      // a connection not used for a whole interval is let go, and its token with it
      if ((DateTime.Now - clientData.LastConnectionTimer).TotalMilliseconds >= interval)
      {
        // The connection and its token go together, so a later request with the old token fails
        // authentication. With a 60000 ms interval, a client whose LastConnectionTimer is 61 s old
        // is removed at the next tick.
        NoahServerCS.NoahServerCS.ConnectionManager.RemoveConnection(clientData.ConnectionGUID);
        Helpers.HTTPHeaders.TokenInfRemove(clientData.ConnectionGUID);
      }
    }

    /// <summary>
    /// Reference to this timer's client data
    /// </summary>
    public ClientData ClientData { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => clientData; }
  }
}
