using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using PRIVEVEX.Noah.TorreRexUtil;
using PRIVEVEX.Noah.TorreRexUtil.ViewModel;
using Xunit;

namespace TorreRexUtil.Tests
{
    public class LogUtilityTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "TorreRexUtilTests" + Guid.NewGuid().ToString("N"));

        public LogUtilityTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ZipLogsPacksTheLogsOfTheFoldersThePrivevexKeysName()
        {
            string logs = Path.Combine(_dir, "ClientLogs");
            Directory.CreateDirectory(Path.Combine(logs, "old"));
            File.WriteAllText(Path.Combine(logs, "NoahClient.log"), "started");
            File.WriteAllText(Path.Combine(logs, "old", "NoahClient.log.1"), "earlier");
            File.WriteAllText(Path.Combine(logs, "settings.xml"), "<x/>");

            // Mono keeps the machine's registry in files: here in the test's folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_dir, "registry"));
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\PRIVEVEX\Noah\Client"))
                {
                    key.SetValue("LogFolder", logs);
                    key.SetValue("Port", 8200);
                }

                Type type = typeof(SetDebugLevelViewModel).Assembly.GetType("PRIVEVEX.Noah.TorreRexUtil.gatherAndZip");
                type.GetField("tempFolder", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(_dir, "TorreRexs"));
                object gather = Activator.CreateInstance(type, true);
                string zipPath = (string)type.GetMethod("GatherAndZip").Invoke(gather, null);

                Assert.Equal(Path.Combine(_dir, "TorreRexs", "Noah.zip"), zipPath);
                using (ZipFile zip = new ZipFile(zipPath))
                {
                    List<string> files = zip.Cast<ZipEntry>().Where(e => e.IsFile).Select(e => e.Name.Replace('\\', '/').TrimStart('/')).OrderBy(n => n).ToList();
                    Assert.Equal(new[] { "ClientLogs/NoahClient.log", "ClientLogs/NoahClient.log.1" }, files);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", null);
            }
        }

        [Fact]
        public void TheLivePreviewReadsWhatTheLoggerWroteSinceTheLastRead()
        {
            string file = Path.Combine(_dir, "NoahClient.log");
            using (StreamWriter logger = new StreamWriter(new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read)) { AutoFlush = true })
            {
                logger.Write("line 1\n");
                LogTail tail = new LogTail(file);
                Assert.Equal("line 1\n", tail.ReadNew());
                Assert.Equal("", tail.ReadNew());
                logger.Write("line 2\nline 3\n");
                Assert.Equal("line 2\nline 3\n", tail.ReadNew());

                // Rolled over: the logger starts the file again.
                logger.BaseStream.SetLength(0);
                logger.Write("new\n");
                Assert.Equal("new\n", tail.ReadNew());
            }
        }
    }
}
