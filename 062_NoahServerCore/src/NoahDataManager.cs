/*
 * Loads the database plug-in assembly and an optional activity-log plug-in at run time, keeps the
 * interfaces found there and hands them out through read-only properties. Connect must succeed
 * before any member that calls the database, because each one uses the database field without a
 * null check. Once the database is loaded, it reports service-app events to ServerManager and
 * write notifications back through DataManagerEvent. Connect and InternalDispose both take
 * accessMutex, so loading and releasing the plug-ins never overlap; no other member here takes it.
 * Server properties are parsed from a tag-formatted settings blob that the database stores.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

using CoreUtil;
using NoahLib;
using NoahServerPublic.Model;
using log4net;
using NoahDataObjects;
using NoahDataObjects.HIPAA;
using NoahDataInterfaces;

namespace NoahServerCore
{
	/// <summary>
	/// Owns the plug-in interfaces it loads: disposing this manager disposes each of them and
	/// clears its field.
	/// </summary>
	public class NoahDataManager : IDisposable
	{
		/// <summary>
		/// Null until Connect loads the plug-in, and null again after disposal; Connect treats a
		/// non-null value as already loaded.
		/// </summary>
		private INoah4Database _noahDatabase;

		/// <summary>
		/// The database object itself, seen through a second interface, when its class also
		/// implements that interface; otherwise null.
		/// </summary>
		private INoah4UnBoundActionDatabase _unboundactionDatabase;
		/// <summary>
		/// Either the separately configured activity-log plug-in or, when there is none, the log
		/// that the database supplies.
		/// </summary>
		private INoah4HIPAALog _hipaaAccessLog;
		/// <summary>
		/// The first concrete backup class in the database assembly that wasn't already taken as
		/// the database; null when there is none.
		/// </summary>
		private INoahBackup _backup;

		//////////////////////////////////////////////////////////////////////////////
		// DataManagerEvent
		//////////////////////////////////////////////////////////////////////////////
		private DataManagerEvent _dataManagerEvent;
		/// <summary>
		/// Custom accessors combine handlers onto the private delegate that RaiseDataManagerEvent
		/// invokes.
		/// </summary>
		public event DataManagerEvent DataManagerEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add      { _dataManagerEvent += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove   { _dataManagerEvent -= value; }
		}



		//////////////////////////////////////////////////////////////////////////////
		// Construction
		//////////////////////////////////////////////////////////////////////////////
		public Mutex accessMutex = new Mutex();
		/// <summary>
		/// True only when the loaded database class's simple name, without namespace, is exactly
		/// NoahSystemDatabase.
		/// </summary>
		private bool noahSystemDatabase = false;
		/// <summary>
		/// Set by the first InternalDispose call, so later calls release nothing.
		/// </summary>
		private bool _disposed = false;

		/// <summary>
		/// Releases each loaded interface and nulls its field while holding accessMutex; with
		/// disposing false nothing is released, but the object still counts as disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InternalDispose(bool disposing)
		{
			try
			{
				// Held for the whole release so it cannot interleave with Connect filling the same
				// fields.
				accessMutex.WaitOne();
				if (!_disposed)
				{
					if (disposing)
					{
						// Realease Managed Ressources
						if (_noahDatabase != null)
						{
							_noahDatabase.Dispose();
							_noahDatabase = null;
						}
						if (_unboundactionDatabase != null)
						{
							_unboundactionDatabase.Dispose();
							_unboundactionDatabase = null;
						}	
						if (_hipaaAccessLog != null)
						{
							_hipaaAccessLog.Dispose();
							_hipaaAccessLog = null;
						}			
						if (_backup != null)
						{
							_backup.Dispose();
							_backup = null;
						}		
					}
				}
				// Set whether or not managed resources were released, so a second call finds
				// nothing to do.
				_disposed = true;         
			}
			finally
			{
				// Released in finally so an exception from a plug-in's Dispose does not leave the
				// mutex owned by this thread.
				accessMutex.ReleaseMutex();
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			InternalDispose(true);
			// Tells the runtime not to run a finalizer for this object after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaiseDataManagerEvent(EventArgs eventArgs)
		{
			// With no subscribers the delegate is null and the event is simply not raised.
			if (_dataManagerEvent != null)
			{
				_dataManagerEvent(eventArgs);
			}
		}

		/// <summary>
		/// Loads the plug-ins: true once the database interface is loaded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Connect()
		{
			try
			{
				accessMutex.WaitOne();
				// Short-circuits: once a database is loaded, Connect returns true without reading
				// settings again, so repeated calls never load a second copy.
				return _noahDatabase != null || ManagedLoadingMechanism();
			}
			catch (Exception ex)
			{
				// Any loading failure, including an assembly whose types cannot all be loaded or a
				// class without a public parameterless constructor, is logged and turned into
				// false.
				LogHandler.LogError("NoahDataManager.Connect: loading the database interface failed", ex);
				return false;
			}
			finally
			{
				accessMutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// The activity-log plug-in (ServerSettings.HIPAALogInterface) and the database plug-in
		/// (ServerSettings.ManagedDatabaseInterface; the registry where a setting is empty) are loaded
		/// by path. The database assembly's first INoah4Database class is the database (also the
		/// unbound-action database when it is one), its first INoahBackup class the backup. Without an
		/// activity-log plug-in the database's own activity log is used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ManagedLoadingMechanism()
		{
			// The activity-log plug-in is resolved first, from settings and then from the
			// registry. It is loaded only once; an empty path leaves it to the database fallback
			// at the end.
			string hipaaLogPath = ServerSettings.Instance.HIPAALogInterface;
			if (string.IsNullOrEmpty(hipaaLogPath))
			{
				hipaaLogPath = GetHIPAALogInterfacePathFromRegistry();
			}
			if (_hipaaAccessLog == null && !string.IsNullOrEmpty(hipaaLogPath))
			{
				_hipaaAccessLog = CoreHelper.Utils.LoadHIPAALogAssembly(hipaaLogPath);
			}

			string path = ServerSettings.Instance.ManagedDatabaseInterface;
			if (string.IsNullOrEmpty(path))
			{
				path = GetPathFromRegistry();
			}
			// A path that is empty in both settings and registry, or that names no existing file,
			// stops loading with false and leaves no database.
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				LogHandler.LogError("NoahDataManager: no database interface found at '" + path + "'");
				return false;
			}

			// GetTypes lists every type in the assembly; abstract types and non-classes are
			// skipped because Activator cannot create them.
			foreach (Type type in Assembly.LoadFrom(path).GetTypes())
			{
				if (!type.IsClass || type.IsAbstract)
				{
					continue;
				}
				// Only the first matching class becomes the database. Because of the else-if, that
				// class is not also taken as the backup, but a later class implementing both
				// interfaces can become the backup.
				if (_noahDatabase == null && typeof(INoah4Database).IsAssignableFrom(type))
				{
					// Activator.CreateInstance needs a public parameterless constructor and throws
					// without one; Connect catches that.
					_noahDatabase = (INoah4Database)Activator.CreateInstance(type);
					noahSystemDatabase = type.Name == "NoahSystemDatabase";
				}
				else if (_backup == null && typeof(INoahBackup).IsAssignableFrom(type))
				{
					_backup = (INoahBackup)Activator.CreateInstance(type);
				}
			}
			if (_noahDatabase == null)
			{
				LogHandler.LogError("NoahDataManager: " + path + " holds no INoah4Database");
				return false;
			}

			// The as cast yields null when the database does not implement the unbound-action
			// interface, which leaves UnboundActionDatabase null.
			_unboundactionDatabase = _noahDatabase as INoah4UnBoundActionDatabase;
			// Callbacks are registered only after a database class was found, before Connect
			// reports success to anyone.
			_noahDatabase.SetServiceAppEventCallback(new ServiceAppEventCallback(ServiceAppEventCallback));
			_noahDatabase.SetNotificationCallback(HandleDatabaseLayerNotification);
			// Runs only when no separate activity-log plug-in was loaded above.
			if (_hipaaAccessLog == null)
			{
				_hipaaAccessLog = _noahDatabase.GetHIPAALogInterface();
			}
			LogHandler.LogInfo("NoahDataManager: database interface " + path + " loaded");
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetPathFromRegistry()
		{
			// Reads from the 32-bit registry view; a value that is not a string becomes null
			// through the as cast, and the caller treats that as no path.
			return RegistryWowAccess.GetRegistryValue(RegistryHive.LocalMachine, RegistryView.Registry32, RegistryKeyName, "ManagedDatabaseInterface", null) as string;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetHIPAALogInterfacePathFromRegistry()
		{
			return RegistryWowAccess.GetRegistryValue(RegistryHive.LocalMachine, RegistryView.Registry32, RegistryKeyName, "HIPAALogInterface", null) as string;
		}

		// Where older installations named the plug-ins.
		private const string RegistryKeyName = @"SOFTWARE\PRIVEVEX\Noah4";


		/// <summary>
		/// Get NoahDatabase (4.0)
		/// </summary>
		public INoah4Database NoahDatabase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _noahDatabase; }
		}

		public INoah4UnBoundActionDatabase UnboundActionDatabase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _unboundactionDatabase; }
		}

		public INoahBackup Backup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _backup;
			}
		}

		/// <summary>
		/// Get the HIPAALog interface
		/// </summary>
		public INoah4HIPAALog HIPAALog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _hipaaAccessLog; }
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ServiceAppsRegisteredAndAccepted()
        {
            // Requires a successful Connect; with no database loaded, this dereferences null and
            // throws NullReferenceException.
            return _noahDatabase.ServiceAppsRegisteredAndAccepted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServerLib.ServerVersion GetServerVersion()
        {
            // Get Server Version
            NoahServerLib.ServerVersion srvVer = new NoahServerLib.ServerVersion();
            // Only the major and minor numbers are carried into the server's version type.
            var ver = _noahDatabase.GetDatabaseVersion();
            srvVer.MajorVersion = ver.MajorVersion;
            srvVer.MinorVersion = ver.MinorVersion;

            return srvVer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private NoahServerLib.DatabaseBlobs GetDatabaseBlobs()
        {
            // Copies each of the eight blob fields one by one; a field added to the database type
            // needs its own line here to be passed on.
            DatabaseBlobs blobs = _noahDatabase.GetDatabaseBlobs();
            NoahServerLib.DatabaseBlobs databaseBlobs = new NoahServerLib.DatabaseBlobs();
            databaseBlobs.defaultGlobalAttributorNames = blobs.defaultGlobalAttributorNames;
            databaseBlobs.serverGlobalAttributorNames = blobs.serverGlobalAttributorNames;
            databaseBlobs.serverGlobalStageFile = blobs.serverGlobalStageFile;
            databaseBlobs.serverSettings = blobs.serverSettings;
            databaseBlobs.serverSpecificSet = blobs.serverSpecificSet;
            databaseBlobs.globalCHRSettings = blobs.globalCHRSettings;
            databaseBlobs.globalMDBDicomHapiFile = blobs.globalMDBDicomHapiFile;
            databaseBlobs.globalOAxDicomHapiFile = blobs.globalOAxDicomHapiFile;
            return databaseBlobs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServerLib.ServerProperties GetServerProperties()
        {
            NoahServerLib.ServerProperties serverProperties = new NoahServerLib.ServerProperties();
            // Get saved properties from database
            DatabaseBlobs blobs = _noahDatabase.GetDatabaseBlobs();
            // A null or empty settings blob selects these two defaults; every other property keeps
            // the value a new ServerProperties has.
            if ((blobs.serverSpecificSet ?? "") == "")
            {
                // Default properties
                serverProperties.passwordExpirationDurationInDays = 0;
                serverProperties.useMcAfeeCrypto = false;
            }
            else
            {
                // Parse properties
                string[] strarray = blobs.serverSpecificSet.Split(new Char[] { '<', '>' });
                // Splitting on both angle brackets turns
                // "<FailedLoginLockCount>3</FailedLoginLockCount>" into "",
                // "FailedLoginLockCount", "3", "/FailedLoginLockCount" and "". Only bare tag names
                // match the names below, and each match reads its value from the whole blob again.
                foreach (string str in strarray)
                {
                    // Two spellings of the password-expiry tag are accepted, compared after
                    // lowering and trimming.
                    if ((str.ToLower().Trim() == ("PwExpDurInDays").ToLower())
                        || (str.ToLower().Trim() == ("PasswordExpirationDurationInDays").ToLower()))
                    {
                        // When a tag appears twice, GetSettingValue finds the first occurrence
                        // both times, so the first value wins.
                        string psswdExpDur = GetSettingValue(blobs.serverSpecificSet, str.Trim());
                        try
                        {
                            // A missing closing tag gives an empty value, which fails int.Parse
                            // and becomes 0. Only FormatException is caught, so a number beyond
                            // int range throws OverflowException out of this method.
                            serverProperties.passwordExpirationDurationInDays = int.Parse(psswdExpDur);
                        }
                        catch(FormatException)
                        {
                            serverProperties.passwordExpirationDurationInDays = 0;
                        }
                    }
                    else if ((str.ToLower().Trim() == ("useMcAfeeCrypto").ToLower())
                        || (str.ToLower().Trim() == ("useMcAfeeCrypto").ToLower()))
                    {
                        // Only the text true, in any case and with surrounding spaces, enables the
                        // flag; anything else, including an empty value, gives false.
                        string useMcAfeeCrypto = GetSettingValue(blobs.serverSpecificSet, str.Trim());
                        serverProperties.useMcAfeeCrypto = useMcAfeeCrypto.ToLower().Trim() == "true";
                    }
                    else if ((str.ToLower().Trim() == ("PasswordHistoryMaintenanceCount").ToLower()))
                    {
                        string passwordHistoryMaintenanceCount = GetSettingValue(blobs.serverSpecificSet, str.Trim());
                        try
                        {
                            // Same rule as the expiry days: a non-number gives 0.
                            serverProperties.passwordHistoryMaintenanceCount = int.Parse(passwordHistoryMaintenanceCount);
                        }
                        catch(FormatException)
                        {
                            serverProperties.passwordHistoryMaintenanceCount = 0;
                        }
                    }
                    else if ((str.ToLower().Trim() == ("FailedLoginLockCount").ToLower()))
                    {
                        string failedLoginLockCount = GetSettingValue(blobs.serverSpecificSet, str.Trim());
                        try
                        {
                            serverProperties.failedLoginLockCount = int.Parse(failedLoginLockCount);
                        }
                        catch(FormatException)
                        {
                            serverProperties.failedLoginLockCount = 0;
                        }
                    }
                    else if ((str.ToLower().Trim() == ("useOwnOAChecking").ToLower()))
                    {
                        string useOwnOAChecking = GetSettingValue(blobs.serverSpecificSet, str.Trim());
                        // Boolean tags follow the same rule: only true, ignoring case and spaces,
                        // gives true.
                        serverProperties.useOwnOAChecking = useOwnOAChecking.ToLower().Trim() == "true";
                    }
                    else if ((str.ToLower().Trim() == ("useDBResourceSecurity").ToLower()))
                    {
                        string useDBResourceSecurity = GetSettingValue(blobs.serverSpecificSet, str.Trim());
                        serverProperties.useDBResourceSecurity = useDBResourceSecurity.ToLower().Trim() == "true";
                    }
                }
            }

            // What the server is: its version, database plug-in, machine and stored blobs.
            serverProperties.ServerVersion = GetServerVersion();
            // The simple name of the assembly that the database class was loaded from.
            serverProperties.DBManagedAssemblyName = _noahDatabase.GetType().Assembly.GetName().Name;
            serverProperties.ServerMachineName = Environment.MachineName;
            // GetDatabaseBlobs asks the database for the blobs a second time rather than reusing
            // the ones parsed above.
            serverProperties.DatabaseBlobs = GetDatabaseBlobs();

            return serverProperties;
        }

        /// <summary>
        /// Returns the text between an opening tag, matched ignoring case, and the next "&lt;/".
        /// For example, "&lt;PwExpDurInDays&gt;90&lt;/PwExpDurInDays&gt;" with tag PwExpDurInDays
        /// (14 characters): the tag is found at 0, start becomes 16, the next "&lt;/" is at 18, so
        /// the result is "90". A missing tag or a missing "&lt;/" gives "".
        /// </summary>
        private static string GetSettingValue(string settings, string tagName)
        {
            int start = settings.IndexOf("<" + tagName + ">", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return "";
            }
            // Skips the tag name and its two brackets.
            start += tagName.Length + 2;
            // The value ends at the first "</" after the opening tag, whatever tag that closes.
            int end = settings.IndexOf("</", start, StringComparison.Ordinal);
            return end < 0 ? "" : settings.Substring(start, end - start);
        }

        public bool NoahSystemDatabase
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return noahSystemDatabase; }
        }

        // The database layer's service-app events go to the registered service apps.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ServiceAppEventCallback(NoahDataObjects.ServiceAppEvent Event)
        {
            // Service-app events from the database layer are forwarded to ServerManager's
            // Instance().
            ServerManager.Instance().SendServiceAppEvent(Event);
        }

        // What the database layer reports after a write goes to this manager's listeners.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDatabaseLayerNotification(NoahDataObjects.DatabaseNotification notif)
        {
            // Wraps the notification so it fits the manager's EventArgs-based event.
            RaiseDataManagerEvent(new DatabaseNotificationEventArgs(notif));
        }

        // When the next automatic database backup is due; null when none is scheduled.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? GetScheduledBackupTime()
        {
            // The ?. operator gives null when no valid backup manager exists.
            return Core.NoahDatabaseBackupManager.validNoahDatabaseMgr?.ScheduledBackupTime;
        }

        /// <summary>
        /// Loads nothing; Connect does the loading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahDataManager()
        {
        }
    }

    /// <summary>
    /// A notification of the database layer, as the data manager passes it on.
    /// </summary>
    public class DatabaseNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// The notification can be set only here, because the property's setter is private.
        /// </summary>
        public DatabaseNotificationEventArgs(NoahDataObjects.DatabaseNotification notification)
        {
            Notification = notification;
        }

        public NoahDataObjects.DatabaseNotification Notification { get; private set; }
    }
}
