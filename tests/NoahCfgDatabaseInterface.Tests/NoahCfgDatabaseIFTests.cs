using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CoreUtil;
using NoahCfgDatabaseInterface;
using NoahSystemCS_SharedLib;
using Xunit;

namespace NoahCfgDatabaseInterface.Tests
{
    /// <summary>
    /// The server's settings (and with them the database folder) point at a temp folder before the
    /// configuration database, one for the process, is made.
    /// </summary>
    public class CfgDatabaseFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "NoahCfgDatabaseTests" + Guid.NewGuid().ToString("N"));

        public CfgDatabaseFolder()
        {
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Folder);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Directory.Delete(Folder, true);
        }
    }

    public class NoahCfgDatabaseIFTests : IClassFixture<CfgDatabaseFolder>
    {
        private readonly CfgDatabaseFolder fixture;
        private readonly NoahCfgDatabaseIF db = new NoahCfgDatabaseIF();

        public NoahCfgDatabaseIFTests(CfgDatabaseFolder fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// One engine command as the server core hands it on; the command comes back replaced by
        /// its result.
        /// </summary>
        private object Run(Noah4EngineCommandEnum command, object data)
        {
            object o = new Noah4EngineCommand { Command = command, Data = data };
            db.HandleNoahEngineDataObject(ref o);
            return o;
        }

        private void Put(string scope, string property, string value)
        {
            Run(Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue,
                new Noah4ConfigurationDataByPropertyValue { Scope = scope, Property = property, Value = value });
        }

        private Noah4ConfigurationDataByPropertyValue[] Get(string scope)
        {
            return (Noah4ConfigurationDataByPropertyValue[])Run(Noah4EngineCommandEnum.GetAllConfigurationDataByScope,
                new Noah4ConfigurationDataByPropertyValue { Scope = scope });
        }

        [Fact]
        public void CreatesTheDatabaseAndPutsGetsUpdatesAndDeletesPropertiesOfAScope()
        {
            Put("BackupSettings", "Location", "/srv/a");
            Put("BackupSettings", "Automatic", "True");
            Put("BackupSettings", "Location", "/srv/b");
            Put("Other", "Location", "/srv/c");

            Assert.True(File.Exists(Path.Combine(fixture.Folder, "Database", "NoahCfgDatabase.sdf")));
            Noah4ConfigurationDataByPropertyValue[] values = Get("BackupSettings");
            Assert.Equal(2, values.Length);
            Assert.Equal("/srv/b", values.Single(v => v.Property == "Location").Value);
            Assert.Equal("True", values.Single(v => v.Property == "Automatic").Value);

            Run(Noah4EngineCommandEnum.DeleteConfigurationDatabyScope, new Noah4ConfigurationDataByPropertyValue { Scope = "BackupSettings" });
            Assert.Null(Get("BackupSettings"));
            Assert.Equal("/srv/c", Get("Other").Single().Value);
        }

        [Fact]
        public void BacksUpToAZipAndRestoresIt()
        {
            Put("RestoreCheck", "Value", "before");
            string backupFolder = Path.Combine(fixture.Folder, "Backup");
            Assert.True((bool)Run(Noah4EngineCommandEnum.CreateCFGBackup, backupFolder));

            // The zip is written by a background thread: wait until it is there and complete.
            string zip = Path.Combine(backupFolder, "NoahCfgDatabase.sdf.zip");
            long length = -1;
            for (int i = 0; i < 100 && !(File.Exists(zip) && length == new FileInfo(zip).Length && length > 0); i++)
            {
                length = File.Exists(zip) ? new FileInfo(zip).Length : -1;
                Thread.Sleep(200);
            }
            Assert.True(File.Exists(zip));

            Put("RestoreCheck", "Value", "after");
            Assert.True((bool)Run(Noah4EngineCommandEnum.RestoreCFGDB, backupFolder));
            Assert.Equal("before", Get("RestoreCheck").Single().Value);
        }

        [Fact]
        public void ASecondBackupReplacesTheFirst_APlainBackupFileIsKeptByTheRestore()
        {
            string backupFolder = Path.Combine(fixture.Folder, "Backups");
            string temp = Path.Combine(fixture.Folder, "Database", "NoahBackupTemp2");
            foreach (string value in new[] { "first", "second" })
            {
                Put("BackupCheck", "Value", value);
                Assert.True((bool)Run(Noah4EngineCommandEnum.CreateCFGBackup, backupFolder));
                // The zip is written by a background thread, which removes its temp folder when done.
                for (int i = 0; i < 100 && Directory.Exists(temp); i++)
                {
                    Thread.Sleep(200);
                }
            }
            Put("BackupCheck", "Value", "third");
            Assert.True((bool)Run(Noah4EngineCommandEnum.RestoreCFGDB, backupFolder));
            Assert.Equal("second", Get("BackupCheck").Single().Value);

            // A backup folder holding the database file itself, not zipped.
            string plain = Path.Combine(fixture.Folder, "Plain", "NoahCfgDatabase.sdf");
            Directory.CreateDirectory(Path.GetDirectoryName(plain));
            File.Copy(Path.Combine(fixture.Folder, "Database", "NoahCfgDatabase.sdf"), plain);
            Assert.True((bool)Run(Noah4EngineCommandEnum.RestoreCFGDB, Path.GetDirectoryName(plain)));
            Assert.True(File.Exists(plain));
        }

        [Fact]
        public void ConfigTableDataPrefersExactKeysOverKeyZero()
        {
            Run(Noah4EngineCommandEnum.PutConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 0, Key2 = 0, Data = new byte[] { 1 } });
            Run(Noah4EngineCommandEnum.PutConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 5, Key2 = 0, Data = new byte[] { 2 } });

            Assert.Equal(new byte[] { 2 }, Run(Noah4EngineCommandEnum.GetConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 5, Key2 = 7 }));
            Assert.Equal(new byte[] { 1 }, Run(Noah4EngineCommandEnum.GetConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 6, Key2 = 7 }));

            // Deleting goes by the exact keys: key 0 is no wildcard there.
            Run(Noah4EngineCommandEnum.DeleteConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 5, Key2 = 7 });
            Run(Noah4EngineCommandEnum.DeleteConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 5, Key2 = 0 });
            Assert.Equal(new byte[] { 1 }, Run(Noah4EngineCommandEnum.GetConfigurationData, new Noah4ConfigData { DataType = "Setup", Key1 = 5, Key2 = 7 }));
        }
    }
}
