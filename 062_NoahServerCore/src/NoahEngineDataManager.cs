using System;
using System.Timers;
using System.Threading;
using System.Security.Permissions;
using System.Security;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;

using NoahLib.Exceptions;
using NoahLib;
using NoahStageInterop;

namespace NoahServerCore
{
  /// <summary>
  /// Holds a configuration database interface that nothing shown sets, so NoahCfgDatabase returns
  /// null; Connect and the loading check always report true.
  /// </summary>
  public class NoahEngineDataManager : IDisposable
  {
    //////////////////////////////////////////////////////////////////////////////
    // Construction
    //////////////////////////////////////////////////////////////////////////////
    public Mutex accessMutex = new Mutex();
    //--------------------------------------------
    private NoahCfgDatabaseInterface.NoahCfgDatabaseIF _NoahCfgDatabaseIF = null;
    private NoahDataInterfaces.INoah4CfgDatabase _NoahDatabaseInterface = null;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public NoahEngineDataManager()
    {
      
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Connect()
    {
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ManagedLoadingMechanism()
      {
      return(true);
    }

      
      public NoahDataInterfaces.INoah4CfgDatabase NoahCfgDatabase 
      {
          /// <summary>
          /// Get NoahCfgDatabase (4.0)
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          get 
          { 
              return _NoahDatabaseInterface;
          }
         
      }
      
    [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose()
    {
    }
  }

}
