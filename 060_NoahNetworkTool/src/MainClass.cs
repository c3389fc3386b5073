/*
 * Runs the NOAH network tool from the command line: help is answered at once, then logging is
 * configured, a single-instance mutex is taken, the switches are parsed and either the tool is
 * registered or unregistered as a NOAH application or a network test runs. The parsed server,
 * port, reason and quiet flag go unchanged to NetworkTest, and its ExitCode becomes the process
 * exit code. The mutex is closed on every path that gets past taking it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using PRIVEVEX.Noah;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.ClientIF;
using static Privevex.Noah.ClientIF.Common;
using log4net;
using static log4net.l;

namespace NoahNetworkTool
{
	partial class MainClass
	{
		private static void Usage()
		{
			Console.WriteLine("NoahNetworkTool [/v] [/s <server>] [/portregkey <port>] [/rsN] [/ping]");
			Console.WriteLine("NoahNetworkTool /i | /u");
			Console.WriteLine("  /s <server>        NOAH server (default: the machine settings' server)");
			Console.WriteLine("  /portregkey <port> server TCP port (default: the machine settings' port)");
			Console.WriteLine("  /rsN               reason N of the call (0 Check, 1 ThresholdTimeExceeded, 2 ServerConnectionLost, 3 ReestablishServerConnection)");
			Console.WriteLine("  /ping              only open the server's TCP port (and ping the server when it does not open)");
			Console.WriteLine("  (without /ping)    then connect through the NOAH client service and time it");
			Console.WriteLine("  /v                 no console output (put it first)");
			Console.WriteLine("  /i, /u             register or unregister this tool as a NOAH application");
			Console.WriteLine("Exit codes:");
			// Each code is printed with its numeric value, so the list follows declaration order,
			// starting with 0 Ok and 1 NoConnection.
			foreach (ExitCode ec in Enum.GetValues(typeof(ExitCode)))
				Console.WriteLine("  {0} {1}", (int)ec, ec);
		}

		/// <summary>
		/// Ok when argv holds a value after the switch at i; else reports Message.
		/// </summary>
		private static ExitCode CheckArg(int i, string[] argv, string Message, bool Quiet)
		{
			// The switch at i needs one more element after it; for argv {"/s"} and i 0, 1 < 1
			// fails and BadArguments is returned. The caller then reads that value with ++i.
			if (i + 1 < argv.Length)
				return ExitCode.Ok;
			if (!Quiet) Console.WriteLine("Error: " + Message);
			log.Error(Message);
			return ExitCode.BadArguments;
		}
		/// <summary>
		/// Command line entry point
		/// </summary>
		public static int Main(string[] argv)
		{
			// Help is recognised only as the first argument, and it returns 0 before any logging
			// or mutex work.
			if ((argv.Length >= 1) && ((argv[0] == "/?") || (argv[0] == "-h") || (argv[0] == "--help")))
			{
				Usage();
				return 0;
			}

 			ExitCode ec = ExitCode.Ok;
            // A German current culture selects language 1; every other culture selects 0.
            Text.SetLanguage(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "de" ? 1 : 0);

            LoadConfigFile();
			log.Info("NoahNetworkTool process started");
			log.Debug("Current Directory ==> " + Environment.CurrentDirectory);
			log.DebugFormat("Command line ==> {0}", Environment.CommandLine);

            // The unnamed mutex is replaced by the session-independent one. If that call throws,
            // the catch block closes this initial mutex instead.
            Mutex MS = new Mutex();
			try
			{
				bool createdNew = false;
				MS = MutexSessionIndepend(false, "NoahNetworkTool", out createdNew);
				// When another instance already holds the mutex, this process exits with
				// NoConnection without reading its arguments.
				if (!createdNew)
                {
					log.Info("NoahNetworkTool process NOT STARTED because an instance is already running !");
					if (MS != null)
                    {
						MS.Close();
                    }
					MS = null;
					return (int)ExitCode.NoConnection;
                }
			}
			catch (Exception e)
			{
				if (MS != null)
				{
					MS.Close();
				}
				MS = null;
				log.Debug("NoahNetworkTool process MUTEX Error ==> " + e.Message);
				return (int)ExitCode.NoConnection;
			}


			string executableFileLocation = null;
			string install = null;
			bool RunTest = true;
			NetPerfReason? npr = null;
			bool Quiet = false;
			int? Port = null;
			string serverName = null;
			bool IsPingOnly = false;
			// Because ec is part of the loop condition, parsing stops at the first bad switch and
			// the later arguments are never examined.
			for (int i = 0; (i < argv.Length) && (ec == ExitCode.Ok); i++)
			{
				// If both /i and /u are given, the later one wins. The install directory is the
				// folder of the running exe.
				if ((argv[i].ToLower() == "/i") || (argv[i].ToLower() == "/u"))
				{
					RunTest = false;
					install = argv[i].ToLower();
					executableFileLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				}
				else if (argv[i].StartsWith("/rs"))
                {
					// The digits follow /rs with no space, e.g. "/rs3" casts 3 to NetPerfReason; a
					// non-numeric suffix is an option error.
					int rs;
					if (int.TryParse(argv[i].Substring("/rs".Length), out rs))
						npr = (NetPerfReason)rs;
					else
						ec = ExitCode.OptionError;
                }
				else
				{
					// Switches are case insensitive 
					switch (argv[i].ToLower())
					{

						// Only messages for arguments after /v are suppressed, which is why the
						// usage text says to put it first.
						case "/v":
							Quiet = true;
							break;
						case "/portregkey":
							int port;
							// CheckArg runs before ++i so the read stays inside argv, and moving i
							// onto the value stops the loop from parsing that value as a switch.
							if ((ec = CheckArg(i, argv, "Missing port reg key value", Quiet)) == ExitCode.Ok)
							{
								if (int.TryParse(argv[++i], out port))
									Port = port;
								else
									ec = ExitCode.OptionError;
							}
							break;
						case "/s":
							if ((ec = CheckArg(i, argv, "Missing server name or address number", Quiet)) == ExitCode.Ok)
                                serverName = argv[++i];
							break;
						case "/ping":
							IsPingOnly = true;
							break;
						default:
                            // error	
                            String str = String.Format("Error: Invalid arguments {0}", argv[i]);
                            if (!Quiet) Console.WriteLine(str);
							log.ErrorFormat(str);
							ec = ExitCode.OptionError;
							break;
					}
				}	
			}


			if (ec == ExitCode.Ok)
            {
				if (!RunTest)
				{
					if ((install == "/i") || (install == "/u"))
					{
						RegisterApp R = new RegisterApp();
						try
						{
							// If Connect throws, the finally block still calls Disconnect, which
							// does nothing while no client is held. Registration errors are only
							// logged and leave ec at Ok.
							R.Connect();
							if (install == "/i")
								R.Install(executableFileLocation);

                            if (install == "/u")
								R.Uninstall();
						}
						catch (Exception e)
						{
							log.ErrorFormat("Installation error {0} - normally when someone uninstalls NOAH", e.Message);
						}
						finally
						{
							R.Disconnect();
						}
					}
				}
				else  
				{
					NetworkTest NT = new NetworkTest();
                    // A null serverName or Port is passed on as it is; the usage text says the
                    // machine settings then apply.
                    if (IsPingOnly)
					{
						ec = NT.ConnectionTest(serverName, Port, Quiet);
					}
					else
					{
						ec = NT.PerformTest(npr, serverName, Port, Quiet);
					}
				}

            }

			// A failure while closing the mutex overrides ec and makes the exit code NoConnection.
			try
			{
				if (MS != null)
				{
					MS.Close();
				}
				MS = null;
				log.Info("NoahNetworkTool process ENDED");
			}
			catch (Exception e)
			{
				log.Error("Error ==> " + e.Message);
				return (int)ExitCode.NoConnection;
			}

			return (int)ec;
		}

		/// <summary>
		/// The log4net configuration: NoahNetworkTool.exe.config in the common application data's
		/// PRIVEVEX\Noah\ConfigFiles, else beside the exe; without either nothing is logged.
		/// </summary>
		private static void LoadConfigFile()
		{
			// The name comes from the exe path, so NoahNetworkTool.exe gives
			// NoahNetworkTool.exe.config. ConfigureAndWatch reapplies the file when it is edited
			// while the tool runs.
			string configFile = Assembly.GetExecutingAssembly().Location + ".config";
			// Only the file name is reused here, and this common application data copy takes
			// precedence over the one beside the exe.
			FileInfo fi = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX", "Noah", "ConfigFiles", Path.GetFileName(configFile)));
			if (!fi.Exists)
				fi = new FileInfo(configFile);
			if (fi.Exists)
				log4net.Config.XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fi);
		}
	}
}
