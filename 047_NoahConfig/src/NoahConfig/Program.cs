/*
 * Entry point of a command-line configuration tool. Main parses the arguments into lower-cased
 * key/value pairs, handles the help, console-hiding, settings-dump and input-file options itself,
 * and passes every other pair to HandleCmdLine, which checks administrator rights where needed,
 * validates values and writes them through NoahServerConfig or a client connection. Options run in
 * the order they first appear, each key only once. Console output goes through GetConsole, which
 * on Windows attaches the parent process's console once using the kernel32 calls at the end of the
 * class. An exception stops processing, is logged and gives exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;
using Privevex.Noah.ClientIF;
using log4net;
using log = log4net;
using System.IO;
using System.Security.Principal;

namespace NoahConfig
{
	class Program
	{
		/// <summary>
		/// Set by -w; once true, GetConsole returns false, so help and settings output asked for
		/// after it are not printed.
		/// </summary>
		static bool ForcedHideConsole = false;
		/// <summary>
		/// Marks that console setup has already run, so it is done only once; Main also prints its
		/// closing prompt when this is set.
		/// </summary>
		static bool ForcedCloseConsole = false;

		/// <summary>
		/// bool.TryParse accepts only "true" or "false" in any letter case; anything else, such as
		/// "yes", "1", an empty string or a non-string object, gives false.
		/// </summary>
		private static bool getBoolean(object o)
		{
			bool val = false;
			if (!bool.TryParse(o as string, out val))
				return false;
			return val;
		}

		/// <summary>
		/// Returns false only after -w; otherwise true, setting up the console on the first call
		/// only.
		/// </summary>
		private static bool GetConsole()
		{ // Always need console, even if the application is declared as GUI

			if (!ForcedHideConsole)
			{
				if (!ForcedCloseConsole)
				{
					// The parent's console is attached on Windows only; elsewhere the output goes
					// to the console the program already has.
					if (Environment.OSVersion.Platform == PlatformID.Win32NT)
						InitConsoleHandles();
					ForcedCloseConsole = true;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the OAS value from the 32-bit registry view of HKEY_LOCAL_MACHINE under the
		/// install-info key. It is an OAS installation only when the value exists, is a DWORD and
		/// is greater than zero; a missing key or value gives false, and a value of any other kind
		/// is logged as a warning and also gives false.
		/// </summary>
		private static bool IsOasInstallation()
		{
			bool isOasInstallation = false;
			using (var regKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(@"SOFTWARE\PRIVEVEX\Installationinfo\Noah\v4"))
			{
				if (regKey != null)
				{
					var isOas = regKey.GetValue("OAS");
					if (isOas != null)
					{
						if (regKey.GetValueKind("OAS") == Microsoft.Win32.RegistryValueKind.DWord)
						{
							// The cast relies on the kind check above, since a DWORD value comes
							// back from GetValue as an int.
							if ((int)isOas > 0)
								isOasInstallation = true;

							if (log.l.log.IsDebugEnabled)
								log.l.log.DebugFormat("OAS='{0}'", isOas);
						}
						else
						{
							if (log.l.log.IsWarnEnabled)
								log.l.log.Warn("IsOasInstallation: OAS value has an unexpected value kind");
						}
					}
				}
			}
			if (log.l.log.IsDebugEnabled)
				log.l.log.DebugFormat("OAS Installation = '{0}'", isOasInstallation);
			return isOasInstallation;
		}

		static int Main(string[] args)
		{
			int retCode = 0;
			try
			{
				// Arguments lower-cases keys and keeps only the first value of a repeated key, so
				// "-NoahServerStop" arrives as "noahserverstop" and "-dbif=a.dll -dbif=b.dll"
				// keeps a.dll.
				CommandLine.Utility.Arguments CommandLine = new CommandLine.Utility.Arguments(args);

				// The flag stays set while the options run and is cleared in finally even when an
				// option throws.
				PRIVEVEX.Noah.CommonUtil.Util.IsNoahConfigurable = true;
				// Order matters: with "-? -w" the help is printed, but with "-w -?" it is not,
				// because w only affects options handled after it.
				foreach (var de in CommandLine.Args)
				{
					switch (de.Key)
					{
						case "w":
							// Force to hide console
							ForcedHideConsole = true;
							break;
						case "?":
							if (GetConsole())
							{
								Console.WriteLine("NoahConfig Utility");
								Console.WriteLine("------------------");
								Console.WriteLine("NoahConfig -[arg][=value]");
								Console.WriteLine("Args:");
								Console.WriteLine("  -?                                  : Help");
								Console.WriteLine("  -iac=ActionConverterPath            : OBSOLETE. Register ActionConverter. Action converters is registered using another mechanism");
								Console.WriteLine("  -uac=ActionConverterPath            : OBSOLETE. Unregister ActionConverter. Action converters is unregistered using another mechanism");
								Console.WriteLine("  -dbif=DatabaseAssemblyPath          : Register Database assembly");
								Console.WriteLine("  -dbifrss=DatabaseAssemblyPath       : Register Database assembly and restart Noah Server Service");
								Console.WriteLine("  -hipaaif=HipaaDatabaseAssemblyPath  : Register Hipaa Database assembly");
								Console.WriteLine("  -hipaaenable=True/False             : Register Hipaa enabled");
								Console.WriteLine("  -bdcast=True/False                  : Register Broadcast enabled");
								Console.WriteLine("  -infile=input file name             : Use input file arguments on each line");
								Console.WriteLine("  -bdcast=True/False                  : Register Broadcast enabled");
								Console.WriteLine("  -dns                                : Show NoahServerService settings");
								Console.WriteLine("  -restcom=True/False                 : RESTCommunication enabled/disabled. Use '-restcom' without arguments to see current status.");
								Console.WriteLine("  -NoahServerStop                     : Stops Noah Server service in a controlled manner");
								Console.WriteLine("  -NoahServerStart                    : Starts Noah Server service");
								Console.WriteLine("  -rncedll=NoahClientExtensionPath    : Register Noah cLient Extension DLL, Noah must be running. Empty value unregister registered DLL");
								Console.WriteLine("  -uccc=True/False                    : If true a CloudCallContext class is used as call context when a service is calling DB implementation");
							}
							break;
						case "dns":
							// Show NoahServerService settings
							DumpNoahServerSettings();
							break;
						case "infile":
							// Use arguments from file
							log.l.log.InfoFormat("Using input from file {0}", de.Value);
							// A bare -infile gives an empty string, not null, so it still reaches
							// InputFile.
							if (de.Value != null)
							{
								InputFile(de.Value);
							}
							break;
						default:
							// Every other key, including unknown ones, goes to HandleCmdLine,
							// whose default case throws; the throw ends this loop, so options
							// after a bad one are not run.
							HandleCmdLine(de);
							break;

					}
				}
				if (ForcedCloseConsole)
				{
					Console.WriteLine("Hit RETURN to continue");
				}
			}
			catch (Exception e)
			{
				log.l.log.Error(e);
				// The error is only logged, not written to the console; the exit code is what
				// tells the caller.
				retCode = 1;
			}
			finally
			{
				PRIVEVEX.Noah.CommonUtil.Util.IsNoahConfigurable = false;
			}
			return retCode;
		}


		/// <summary>
		/// All lines are parsed first and handled afterwards. Each line is parsed on its own by
		/// AddParameter, so it must hold the option and its value together: "-dbif=C:\db.dll"
		/// splits into "", "dbif" and "C:\db.dll", the colon staying in the value because the split
		/// stops at three parts, while "-noahserverstop" becomes that key with an empty value. A
		/// key repeated in the file keeps its first value. The pairs go straight to HandleCmdLine,
		/// so w, ?, dns and infile inside the file throw as invalid options.
		/// </summary>
		static void InputFile(string filename)
		{
			var args = new CommandLine.Utility.Arguments(new string[0]);
			using (var file = File.OpenText(filename))
			{
				string Line; // Line to parse
				while ((Line = file.ReadLine()) != null)
				{
					args.AddParameter(Line); // Add parameters
				}
			}
			foreach (var de in args.Args)
			{
				HandleCmdLine(de);
			}
		}

		/// <summary>
		/// RESTCommunication is not listed here; a bare -restcom prints its current value instead.
		/// </summary>
		static void DumpNoahServerSettings()
		{
			if (GetConsole())
			{
				Console.WriteLine("NoahServerService Settings:");
				Console.WriteLine("ManagedDatabaseInterface={0}", NoahServerConfig.ManagedDatabaseInterface);
				Console.WriteLine("HIPAALogInterface={0}", NoahServerConfig.HIPAALogInterface);
				Console.WriteLine("HIPAALogEnabled={0}", NoahServerConfig.HIPAALogEnabled);
				Console.WriteLine("BroadCastEnabled={0}", NoahServerConfig.BroadCastEnabled);
			}
		}

		/// <summary>
		/// Returns true if the current user is an elvated (running as administrator) user.
		/// </summary>
		/// <returns></returns>
		static bool IsRunAsAdmin()
		{
			// Checks the current process token, so it reports elevation rather than whether the
			// account belongs to the Administrators group.
			WindowsIdentity id = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(id);
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}

		/// <summary>
		/// Checks if the application is executing with elevated privileges and if not, displays a message about the fact.
		/// </summary>
		/// <param name="option">The option that requires elevated privileges.</param>
		/// <returns>Returns true if the application is not executing with elevated privileges.</returns>
		static bool MustRunAsAdmin(string option)
		{
			// The message is written whatever GetConsole returns, even after -w. Callers then
			// return from HandleCmdLine without throwing, so an option without elevation is
			// skipped, Main goes on with the next one and the exit code stays 0.
			if (!IsRunAsAdmin())
			{
				GetConsole();
				Console.WriteLine("The option {0} requires elevated rights in order to work", option);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Gets one lower-cased key and its value; a bare flag has an empty value rather than null,
		/// so most cases do nothing for a blank value. The key must match a case exactly or the
		/// default throws, which Main turns into exit code 1.
		/// </summary>
		static void HandleCmdLine(KeyValuePair<string, string> de)
		{
			if (log.l.log.IsInfoEnabled)
				log.l.log.InfoFormat("Program.HandleCmdLine: Handle argument: {0}, {1}", de.Key, de.Value);

			switch (de.Key)
			{
				case "iac":
					// Both iac and uac only log a message when given a value and change nothing.
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value)) // Install 
						log.l.log.InfoFormat("Program.HandleCmdLine: {0} not supported anymore, action converter is registered using another mechanism", de.Key);
					break;
				case "uac":
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
						log.l.log.InfoFormat("Program.HandleCmdLine: {0} not supported anymore, action converter is unregistered using another mechanism", de.Key);
					break;
				case "dbif":
					if (MustRunAsAdmin(de.Key))
						return;
					// Register database interface in NoahServerService Settings, need file name
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
					{
						// The full-path check compares case-insensitively with the resolved path:
						// "C:\Dir\db.dll" passes, while "db.dll" or "..\db.dll" resolves against
						// the current directory to a different string and throws.
						if (!File.Exists(de.Value))
							throw new ArgumentException("The specified file name was invalid or not accessible.");
						if (Path.GetFullPath(de.Value).ToLower() != de.Value.ToLower())
							throw new ArgumentException("The full path to the file must be specified - e.g. c:\\mydirectory\\myfile.dll");
						UpdateManagedDbAssembly(de);
					}
					break;
				case "hipaaif":
					if (MustRunAsAdmin(de.Key))
						return;
					// Register Hipaa database interface in NoahServerService Settings, need file name
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
					{
						NoahServerConfig.HIPAALogInterface = de.Value;
					}
					break;
				// Both spellings set the same value; getBoolean turns anything other than true or
				// false into false.
				case "hipaaenable":	// the form the help shows
				case "hipaaenabled":
					if (MustRunAsAdmin(de.Key))
						return;
					// Register Hipaa enabled in NoahServerService Settings, True/False
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
					{
						NoahServerConfig.HIPAALogEnabled = getBoolean(de.Value);
					}
					break;
				case "restcom":
					if (MustRunAsAdmin(de.Key))
						return;
					// Register RESTCommunication true/false
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
						NoahServerConfig.RESTCommunication = getBoolean(de.Value);
					// This runs whether or not a value was given, so a bare -restcom only shows
					// the current setting.
					if (GetConsole())
						Console.WriteLine(String.Format(Environment.NewLine + Environment.NewLine + "Current value of RESTCommunication is '{0}'", NoahServerConfig.RESTCommunication));
					break;
				case "lv":
					if (MustRunAsAdmin(de.Key))
						return;
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
					{
						// Only "0" and "1" are accepted: "0" stores the fixed list and "1" an
						// empty one. Any other non-blank value is written to the console and the
						// log but does not throw, so later options still run.
						if (de.Value == "0")
							PRIVEVEX.Noah.CommonUtil.NoahSettings.LegacyValidationUncheckedDT = "5,6,15,16";
						else if (de.Value == "1")
							PRIVEVEX.Noah.CommonUtil.NoahSettings.LegacyValidationUncheckedDT = "";
						else
						{
							GetConsole();
							var errLine = string.Format("Illegal value {0} for option -{1}", de.Value, de.Key);
							Console.WriteLine(errLine);
							log.l.log.ErrorFormat("Program.HandleCmdLine: {0}", errLine);
						}
					}
					break;
				case "bdcast":
					if (MustRunAsAdmin(de.Key))
						return;
					// Register BroadCast true/false
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
					{
						NoahServerConfig.BroadCastEnabled = getBoolean(de.Value);
					}
					break;
				// Unlike -dbif this has no administrator check and skips the OAS and file name
				// handling of UpdateManagedDbAssembly.
				case "dbifrss":
					// Register database interface in NoahServerService Settings, need file name
					if (de.Value != null && !String.IsNullOrWhiteSpace(de.Value))
					{
						if (!File.Exists(de.Value))
							throw new ArgumentException("The specified file name was invalid or not accessible.");
						if (Path.GetFullPath(de.Value).ToLower() != de.Value.ToLower())
							throw new ArgumentException("The full path to the file must be specified - e.g. c:\\mydirectory\\myfile.dll");
						NoahServerConfig.ManagedDatabaseInterface2(de.Value);
					}
					break;
				case "noahserverstop":
					NoahServerConfig.StopNoahServerService();
					break;
				case "noahserverstart":
					NoahServerConfig.StartNoahServerService();
					break;
				case "rncedll":
					// The value is passed on even when empty.
					RegisterNoahClientExtensionDLL(de.Value);
					break;
				case "glob":
					// Not listed in the help text; the value is passed to PutNewStorage over a
					// USER5 connection, unchecked.
					RegisterGlobob(de.Value);
					break;
				case "uccc":
					// A bare -uccc or an unrecognised value stores false, because getBoolean
					// returns false for it.
					SetServerSetting("NoahServer\\UseCloudCallContext", getBoolean(de.Value));
					break;
				default:
					// Unknown?
					throw new ArgumentException(String.Format("Invalid Option {0}", de.Key));
			}
		}

		/// <summary>
		/// Chooses the path to store. On an OAS installation, or when no previous path is set, the
		/// given path is stored as is. Otherwise, if the previous file is NoahDatabaseCore.dll, its
		/// file name is kept and only the directory is taken from the new path: previous
		/// "C:\Server\NoahDatabaseCore.dll" with new "D:\Db\MyDb.dll" stores
		/// "D:\Db\NoahDatabaseCore.dll". Any other previous name is replaced by the new path.
		/// </summary>
		private static void UpdateManagedDbAssembly(KeyValuePair<string, string> de)
		{
			if (!IsOasInstallation())
			{
				if (log.l.log.IsInfoEnabled)
					log.l.log.Info("UpdateManagedDbAssembly: IsOasInstallation=false");

				var previousManagedDbAssembly = NoahServerConfig.ManagedDatabaseInterface;   // e.g. c:\program files\NoahService\Server\NoahDatabaseCore.dll OR just myDbAssembly.dll

				if (log.l.log.IsInfoEnabled)
					log.l.log.InfoFormat("UpdateManagedDbAssembly: previousManagedDbAssembly='{0}'", previousManagedDbAssembly);

				if (!String.IsNullOrEmpty(previousManagedDbAssembly))
				{
					if (IsFullSqlServer(previousManagedDbAssembly))
					{
						// NOTE: 
						// SqlServer issue: Databasemanagement will not work correctly with connection pooling when performing dbconversion over multiple dll's that is not loaded in the same app domain
						// therefore we only support updating a single dll that is used by all the noah services and tools.
						// Therefore we force the given filename to be the same name as the original

						if (log.l.log.IsInfoEnabled)
							log.l.log.Info("UpdateManagedDbAssembly: IsFullSqlServer=true");

						var previousManagedDbAssemblyFileName = Path.GetFileName(previousManagedDbAssembly);
						var directory = Path.GetDirectoryName(de.Value);
						// GetDirectoryName returns null for a root path such as "C:\", and the
						// setting then stays unchanged.
						if (directory != null)
							NoahServerConfig.ManagedDatabaseInterface = Path.Combine(directory, previousManagedDbAssemblyFileName);
					}
					else
					{
						if (log.l.log.IsInfoEnabled)
							log.l.log.Info("UpdateManagedDbAssembly: IsFullSqlServer=false");

						NoahServerConfig.ManagedDatabaseInterface = de.Value; // Set new DLL
					}
				}
				else 
				{
					if (log.l.log.IsInfoEnabled)
						log.l.log.Info("UpdateManagedDbAssembly: setting default db interface");

					NoahServerConfig.ManagedDatabaseInterface = de.Value; // Set new DLL
				}
			}
			else
			{
				if (log.l.log.IsInfoEnabled)
					log.l.log.Info("UpdateManagedDbAssembly: IsOasInstallation=true");

				NoahServerConfig.ManagedDatabaseInterface = de.Value; // Set new DLL
			}
		}

		private static bool IsFullSqlServer(string previousManagedDbAssembly)
		{
			// Only the file name is compared, ignoring directory and case, so
			// "c:\x\noahdatabasecore.DLL" counts as a match.
			var lastIndexOf = Path.GetFileName(previousManagedDbAssembly);
			return string.Equals(lastIndexOf, "NoahDatabaseCore.dll", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Connects as NoahAppType.USER4 rather than USER5; the handle is released in finally when
		/// the connection produced a client.
		/// </summary>
		static void RegisterNoahClientExtensionDLL(string path)
		{
			NoahClientConnect cnn = null;
			INoahClient client = null;
			int lHandle = 0;

			try
			{
				cnn = new NoahClientConnect();
				client = cnn.Connect(null, NoahAppType.USER4, out lHandle);
				client.RegisterNoahClientExtensionDLL(lHandle, path);
			}
			finally
			{
				if (cnn != null && client != null)
					cnn.Disconnect(lHandle);
			}
		}

		static void RegisterGlobob(string path)
		{
			NoahClientConnect cnn = null;
			INoahClient client = null;
			int lHandle = 0;

			try
			{
				cnn = new NoahClientConnect();
				client = cnn.Connect(null, NoahAppType.USER5, out lHandle);

				client.PutNewStorage(lHandle, path );

			}
			finally
			{
				if (cnn != null && client != null)
					cnn.Disconnect(lHandle);
			}
		}

		/// <summary>
		/// Writes a single named setting through NoahClientConnect without a session handle; the
		/// value is passed as an object, here a bool from getBoolean.
		/// </summary>
		static void SetServerSetting(string key, object value)
		{
			NoahClientConnect cnn = null;
			int lHandle = 0;

			cnn = new NoahClientConnect();
			cnn.SetServerSettingNoConnectCall(key, value);
		}



		/// <summary>
		/// Layout of the Win32 structure that GetFileInformationByHandle fills; InitConsoleHandles
		/// uses only whether that call succeeds, not the fields.
		/// </summary>
		struct BY_HANDLE_FILE_INFORMATION
		{
			public uint FileAttributes;
			public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
			public uint VolumeSerialNumber;
			public uint FileSizeHigh;
			public uint FileSizeLow;
			public uint NumberOfLinks;
			public uint FileIndexHigh;
			public uint FileIndexLow;
		}


		/// <summary>
		/// As a uint, -1 tells AttachConsole to use the parent process's console; -11 and -12 are
		/// the Win32 standard output and error handle ids, kept as uint bit patterns through
		/// unchecked.
		/// </summary>
		const uint ATTACH_PARENT_PROCESS = 0xffffffff;
		const uint STD_OUTPUT_HANDLE = unchecked(((uint)-11));
		const uint STD_ERROR_HANDLE = unchecked(((uint)-12));
		const uint DUPLICATE_SAME_ACCESS = 0x00000002;

		[DllImport("kernel32.dll")]
		static extern bool AttachConsole(uint dwProcessId);

		[DllImport("kernel32.dll")]
		static extern bool GetFileInformationByHandle(SafeFileHandle hFile, out BY_HANDLE_FILE_INFORMATION lpFileInformation);

		[DllImport("kernel32.dll")]
		static extern SafeFileHandle GetStdHandle(uint nStdHandle);

		[DllImport("kernel32.dll")]
		static extern bool SetStdHandle(uint nStdHandle, SafeFileHandle hHandle);

		[DllImport("kernel32.dll")]
		static extern bool DuplicateHandle(
			IntPtr hSourceProcessHandle,
			SafeFileHandle hSourceHandle,
			IntPtr hTargetProcessHandle,
			out SafeFileHandle lpTargetHandle,
			UInt32 dwDesiredAccess,
			bool bInheritHandle,
			UInt32 dwOptions);

		/// <summary>
		/// Leaves stderr as it was before attaching: the handle is duplicated first, because
		/// attaching to the parent's console can replace the standard handles. After the attach, if
		/// the new stderr is a file handle, for which GetFileInformationByHandle succeeds, the
		/// duplicate is put back; otherwise the original handle is. The return values of
		/// DuplicateHandle and AttachConsole are not checked.
		/// </summary>
		static void InitConsoleHandles()
		{
			SafeFileHandle hStdOut = GetStdHandle(STD_OUTPUT_HANDLE);
			SafeFileHandle hStdErr = GetStdHandle(STD_ERROR_HANDLE);
			SafeFileHandle hStdErrDup;
			BY_HANDLE_FILE_INFORMATION bhfi;
			IntPtr hProcess = Process.GetCurrentProcess().Handle;

			// duplicate the original stderr handle so we can use it later
			DuplicateHandle(hProcess, hStdErr, hProcess, out hStdErrDup, 0, true, DUPLICATE_SAME_ACCESS);

			AttachConsole(ATTACH_PARENT_PROCESS);

			if (GetFileInformationByHandle(GetStdHandle(STD_ERROR_HANDLE), out bhfi))
			{
				SetStdHandle(STD_ERROR_HANDLE, hStdErrDup);
			}
			else
			{
				SetStdHandle(STD_ERROR_HANDLE, hStdErr);
			}
		}
	}
}
