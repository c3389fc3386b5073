using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NoahL;
using NoahLib;
using NOAHErrorLib;
using Xunit;

namespace NoahServerLib.Tests
{
    /// <summary>
    /// The licence check refuses every licence file here (the licence library's stand-in accepts
    /// none); the tests that look at what lies behind the library set the licence's values
    /// themselves, and each of them is refused too.
    /// </summary>
    public class LicenseManagerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "NoahL.Tests." + Guid.NewGuid());
        private readonly string licensePath;

        public LicenseManagerTests()
        {
            Directory.CreateDirectory(dir);
            licensePath = Path.Combine(dir, "License.lic");
            var properties = (Dictionary<string, string>)typeof(NoahConfiguration)
                .GetField("properties", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NoahConfiguration.Instance());
            properties["License_Filename"] = licensePath;
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private LicenseManager Load(out bool succeeded, out NOAHErrorType error)
        {
            var manager = new LicenseManager(true);
            bool s = true;
            NOAHErrorType e = NOAHErrorType.NoError;
            manager.LicenseFileLoaded += (ok, err) => { s = ok; e = err; };
            manager.LoadLicenseFile();
            succeeded = s;
            error = e;
            return manager;
        }

        private void WriteLicense(int numberLicense, string expiration, string lastDay, int secret)
        {
            File.WriteAllLines(licensePath, new[]
            {
                "Issuer=Test", "Issued=20000101", "Expiration=" + expiration, "LastDay=" + lastDay,
                "NumberLicense=" + numberLicense, "Secret=" + secret, "Key=TEST"
            });
        }

        // Sets the licence type as if the licence library had accepted the file.
        private static void SetSecret(int secret)
        {
            typeof(LicenseFile).GetProperty("Secret").SetValue(Loader.LicenseFile, (int?)secret);
        }

        [Fact]
        public void AMissingLicenseFileIsRefused()
        {
            bool succeeded;
            NOAHErrorType error;
            var manager = Load(out succeeded, out error);
            Assert.False(succeeded);
            Assert.Equal(NOAHErrorType.LicenseError, error);
            Assert.Equal(5, manager.LicenseStatus);
            Assert.Throws<FileNotFoundException>(() => manager.CheckLicense());
        }

        [Fact]
        public void BlacklistedAndExpiredLicensesAreRefused()
        {
            // The licence library does not accept the file, so it counts as blacklisted.
            WriteLicense(5, "20000101", "20000102", 1);
            bool succeeded;
            NOAHErrorType error;
            var manager = Load(out succeeded, out error);
            Assert.False(succeeded);
            Assert.Equal(2, manager.LicenseStatus);
            Assert.Equal("Test", manager.LicenseInfo.Issuer);

            // Behind the library: licence type 1 is blacklisted...
            SetSecret(1);
            Assert.Throws<Exception>(() => manager.CheckLicense());
            Assert.Equal(2, manager.LicenseStatus);

            // ...and an ordinary licence past its expiration and its last day is refused too.
            SetSecret(0);
            Assert.Throws<Exception>(() => manager.CheckLicense());
            Assert.Equal(2, manager.LicenseStatus);
        }

        [Fact]
        public void RunningServersAreCappedByTheLicenseAndTheMaximum()
        {
            WriteLicense(10, "20000101", "20000102", 0);
            bool succeeded;
            NOAHErrorType error;
            var manager = Load(out succeeded, out error);
            Assert.False(succeeded);
            MethodInfo checkServerStatus = typeof(LicenseManager).GetMethod("CheckServerStatus", BindingFlags.NonPublic | BindingFlags.Instance);

            // Ten licences, but no more than Constant.MaximumRunningServers servers at once.
            for (int i = 0; i < Constant.MaximumRunningServers; i++)
                manager.IncrementNumberOfRunningLicenses();
            checkServerStatus.Invoke(manager, null);
            manager.IncrementNumberOfRunningLicenses();
            var ex = Assert.Throws<TargetInvocationException>(() => checkServerStatus.Invoke(manager, null));
            Assert.StartsWith("License exceeded!", ex.InnerException.Message);

            manager.DecrementNumberOfRunningLicenses();
            checkServerStatus.Invoke(manager, null);
        }
    }
}
