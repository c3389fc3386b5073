using System;
using System.Timers;
using System.Threading;
using System.Security.Permissions;
using System.Security;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;

using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using NoahLib;
using NoahDataObjects;
using NoahSystemCS_SharedLib;

namespace NoahServerCore
{
  /// <summary>
  /// The server's configuration database (040 NoahCfgDatabaseIF), opened on first use, and what
  /// the server keeps in it: its engine information, the mobile configuration and the database
  /// settings, each as XML under its own scope.
  /// </summary>
  public class NoahEngineDataManager : IDisposable
  {
    private static NoahEngineDataManager instance;
    private static readonly object instanceLock = new object();

    public static NoahEngineDataManager Instance
    {
      get
      {
        lock (instanceLock)
        {
          if (instance == null)
            instance = new NoahEngineDataManager();
          return instance;
        }
      }
    }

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
      accessMutex.WaitOne();
      try
      {
        return ManagedLoadingMechanism();
      }
      finally
      {
        accessMutex.ReleaseMutex();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ManagedLoadingMechanism()
      {
      if (_NoahDatabaseInterface == null)
      {
        _NoahCfgDatabaseIF = new NoahCfgDatabaseInterface.NoahCfgDatabaseIF();
        _NoahDatabaseInterface = _NoahCfgDatabaseIF;
      }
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
              if (_NoahDatabaseInterface == null)
                  Connect();
              return _NoahDatabaseInterface;
          }
         
      }
      
    [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose()
    {
      if (_NoahCfgDatabaseIF != null)
      {
        _NoahCfgDatabaseIF.Dispose();
        _NoahCfgDatabaseIF = null;
        _NoahDatabaseInterface = null;
      }
    }

    // One engine command through the configuration database; its result.
    private static object Execute(Noah4EngineCommandEnum command, object data)
    {
      object o = new Noah4EngineCommand { Command = command, Data = data };
      Instance.NoahCfgDatabase.HandleNoahEngineDataObject(ref o);
      return o;
    }

    private static T Load<T>(string scope) where T : class, new()
    {
      byte[] blob = Execute(Noah4EngineCommandEnum.GetConfigurationData, scope) as byte[];
      if (blob == null)
        return new T();
      using (var ms = new MemoryStream(blob))
        return (T)new XmlSerializer(typeof(T)).Deserialize(ms);
    }

    private static void Save<T>(string scope, T value)
    {
      using (var ms = new MemoryStream())
      {
        new XmlSerializer(typeof(T)).Serialize(ms, value);
        Execute(Noah4EngineCommandEnum.PutConfigurationData, new Noah4ConfigurationData { Scope = scope, ScopeValues = ms.ToArray() });
      }
    }

    /// <summary>
    /// The server's identity towards the cloud; made (a new remote host id and AES key) and
    /// stored the first time it is asked for.
    /// </summary>
    public static NoahEngineInfo LoadNoahEngineInfo()
    {
      lock (instanceLock)
      {
        var info = Load<NoahEngineInfo>("NoahEngineInfo");
        if (info.RemoteHostID == Guid.Empty)
        {
          info.RemoteHostID = Guid.NewGuid();
          info.HostName = Environment.MachineName;
          using (Aes aes = Aes.Create())
          {
            info.AESKey = Convert.ToBase64String(aes.Key);
            info.AESIV = Convert.ToBase64String(aes.IV);
          }
          Save("NoahEngineInfo", info);
        }
        return info;
      }
    }

    public static MobileCnf LoadMobileCnf()
    {
      return Load<MobileCnf>("MobileCnf");
    }

    public static void SaveMobileCnf(MobileCnf mobileCnf)
    {
      Save("MobileCnf", mobileCnf);
    }

    // Whether the server is online for Noah Mobile (kept with the engine information).
    public static void SetConnectionStatus(bool isOnline)
    {
      lock (instanceLock)
      {
        var info = LoadNoahEngineInfo();
        info.Online = isOnline;
        Save("NoahEngineInfo", info);
      }
    }

    public static bool IsServiceAppsEnabled()
    {
      return CoreUtil.ServerSettings.Instance.AppSenderEnabled;
    }

    public DbSettings GetAllDatabaseSettings()
    {
      return Load<DbSettings>("DbSettings");
    }

    public string GetRemoteHostKey()
    {
      return LoadNoahEngineInfo().RemoteHostID.ToString();
    }
  }

  /// <summary>
  /// The server as the cloud knows it: its remote host id, host name, AES key and whether it is
  /// online.
  /// </summary>
  [Serializable]
  public class NoahEngineInfo
  {
    public Guid RemoteHostID { get; set; }
    public string HostName { get; set; }
    public string AESKey { get; set; }
    public string AESIV { get; set; }
    public bool Online { get; set; }
  }

}
