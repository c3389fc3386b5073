/*
 * Brings a running process's main window to the foreground: Main configures console logging, takes
 * a process name from the first argument and calls user32 SetForegroundWindow on the first
 * matching process's main window handle, logging an error otherwise.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Core;

namespace Privevex.Noah.SetForegroundWindow {
  class SetForegroundWin {
    [DllImport("user32.dll")]
    static extern bool SetForegroundWindow(IntPtr hWnd);
    
    internal static void InitLogCnf() {    // logger
      ConsoleAppender appender = new ConsoleAppender();
      appender.Layout = new PatternLayout("%date %-5level %message%newline");
      appender.Threshold = Level.Info;
      // ActivateOptions applies the layout and threshold set above, so it must run before
      // Configure attaches the appender.
      appender.ActivateOptions();
      BasicConfigurator.Configure(appender);
    }

    static void Main(string[] args) {
      InitLogCnf();
      if (args.Length == 0) {
        l.log.ErrorFormat(@"プロセス名未設定（引数がありません）", new object[] { });
        return;
      }
      l.log.InfoFormat(@"フォアグランドにするプロセス: {0}", args[0]);
      // The name is matched without the ".exe" extension; when several processes match, only the
      // first array element is used.
      Process[] processes = Process.GetProcessesByName(args[0]);
      if (processes.Length > 0)
      {
        // MainWindowHandle is IntPtr.Zero when that process has no main window. user32 exists on Windows only.
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
          SetForegroundWindow(processes[0].MainWindowHandle);
        else
          l.log.ErrorFormat(@"この OS では user32 がありません: {0}", args[0]);
      } else {
        l.log.ErrorFormat(@"プロセスが存在しません。プロセスを起動してください。:{0}", args[0]);
      }
      
    }
  }
}
