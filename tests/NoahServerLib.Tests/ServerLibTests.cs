using System;
using System.IO;
using System.Net.Sockets;
using NoahDataObjects;
using NoahServerLib;
using NOAHErrorLib;
using Xunit;

namespace NoahServerLib.Tests
{
    public class ServerLibTests
    {
        [Fact]
        public void RemotingSettingsAreReadFromTheSettingsFileAndWrittenWhenMissing()
        {
            string dir = Path.Combine(Path.GetTempPath(), "NoahServerLib.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            try
            {
                string cfg = Path.Combine(dir, "RemotingSettings.cfg");
                File.WriteAllText(cfg, @"<configuration>
  <appSettings>
    <add key=""serviceName"" value=""NoahTestService"" />
    <add key=""RESTAPIHttpPort"" value=""8401"" />
  </appSettings>
  <system.runtime.remoting><application><channels>
    <channel ref=""tcp"" port=""8321"" />
  </channels></application></system.runtime.remoting>
</configuration>");
                ServerPrefs.LoadRemotingSettings(cfg);
                Assert.Equal(8321, ServerPrefs.ServerTCPPort);
                Assert.Equal("NoahTestService", ServerPrefs.ServerServiceName);
                Assert.Equal((uint)8401, ServerPrefs.RESTAPIHttpPort);
                Assert.Equal("Global\\NoahTestService", ServerPrefs.ServerServiceMutexName);

                // No file: the default settings are written and read back (TCP port 8200).
                string missing = Path.Combine(dir, "New.cfg");
                ServerPrefs.LoadRemotingSettings(missing);
                Assert.True(File.Exists(missing));
                Assert.Equal(8200, ServerPrefs.ServerTCPPort);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static AppDataRequirements Requirements(int appId, short code, int cardinality, params int[] formats)
        {
            return new AppDataRequirements
            {
                AppId = appId,
                DataType = new AppDataRequirements.RequiredDataType { Code = code },
                DataTypeCardinality = cardinality,
                DataTypeFormats = formats
            };
        }

        [Fact]
        public void RequirementsAreEqualWhateverTheOrderOfTheirFormats()
        {
            var a = Requirements(7, 1, 1, 3, 1, 2);
            Assert.True(CommonFuncs.IsEqual(a, Requirements(7, 1, 1, 1, 2, 3)));
            Assert.Equal(new[] { 3, 1, 2 }, a.DataTypeFormats);
            Assert.False(CommonFuncs.IsEqual(Requirements(7, 1, 1, 1, 1, 2), Requirements(7, 1, 1, 1, 2, 2)));
            Assert.False(CommonFuncs.IsEqual(a, Requirements(8, 1, 1, 1, 2, 3)));
            Assert.False(CommonFuncs.IsEqual(a, Requirements(7, 2, 1, 1, 2, 3)));
            Assert.False(CommonFuncs.IsEqual(a, Requirements(7, 1, 2, 1, 2, 3)));
            Assert.False(CommonFuncs.IsEqual(a, Requirements(7, 1, 1, 1, 2)));
        }

        [Fact]
        public void ResultKeepsWhatItIsGiven()
        {
            var started = new CResult(false, "No licence", NOAHErrorType.LicenseError);
            Assert.False(started.Succeeded);
            Assert.Equal("No licence", started.Message);
            Assert.Equal(NOAHErrorType.LicenseError, started.ErrorType);

            var managed = new CResult(new InvalidOperationException("boom"));
            Assert.Equal("boom", managed.Message);
            Assert.IsType<InvalidOperationException>(managed.exception);
            Assert.Equal(0, managed.ErrorCode);

            var native = new CResult(new SocketException(10061));
            Assert.Equal(10061, native.ErrorCode);
            Assert.Null(native.exception);
        }
    }
}
