using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace NoahLib
{
    /// <summary>
    /// An earlier state of a licence file: when it was written and its last line.
    /// </summary>
    public struct SuspiciousFile
    {
        public string Path;
        public DateTime LastModified;
        public string LastReadLine;
    }

    /// <summary>
    /// The licence file (License.lic): lines "Name=Value" (Issuer, Issued, Expiration yyyyMMdd,
    /// NumberLicense, LastDay yyyyMMdd, IntersectionList a;b, Email, HostName, Key, Secret). The file
    /// counts only when the licence library accepts it with its key; otherwise Secret stays unset and
    /// the licence is refused. A missing file leaves NumberLicense 0.
    /// </summary>
    public class LicenseFile
    {
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public LicenseFile(string path)
        {
            Path = path;
            if (path == null || !File.Exists(path))
                return;

            LastModified = File.GetLastWriteTime(path);
            foreach (var line in File.ReadAllLines(path).Where(l => l.Trim() != ""))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    fields[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                LastReadLine = line;
            }

            int number;
            NumberLicense = int.TryParse(Field("NumberLicense"), out number) ? number : 0;
            Issuer = Field("Issuer");
            Issued = Field("Issued");
            Expiration = Field("Expiration");
            DateTime lastDay;
            if (DateTime.TryParseExact(Field("LastDay"), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDay))
                LastDay = lastDay;
            IntersectionList = (Field("IntersectionList") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            FieldList = string.Join(";", fields.Keys);
            Email = Field("Email");
            HostName = Field("HostName");

            int secret;
            if (AcceptedByLicenseLibrary() && int.TryParse(Field("Secret"), out secret))
                Secret = secret;
        }

        public string Path { get; private set; }
        public DateTime LastModified { get; set; }
        public string LastReadLine { get; set; }
        public int NumberLicense { get; private set; }
        public string Issuer { get; private set; }
        public string Issued { get; private set; }
        public string Expiration { get; private set; }
        public DateTime? LastDay { get; private set; }
        // The licence type; 1 is a blacklisted licence. Unset unless the licence library accepted the file.
        public int? Secret { get; private set; }
        public List<string> IntersectionList { get; private set; } = new List<string>();
        // Names of the fields the file holds, separated by ';'.
        public string FieldList { get; private set; }
        public string Email { get; private set; }
        public string HostName { get; private set; }
        // Earlier states of licence files that were replaced by older ones.
        public List<SuspiciousFile> Suspects { get; } = new List<SuspiciousFile>();
        public List<SuspiciousFile> TmpSuspects { get; } = new List<SuspiciousFile>();

        private string Field(string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Asks the licence library to open the file with its key. Where the library is missing, the
        /// file is not accepted.
        /// </summary>
        private bool AcceptedByLicenseLibrary()
        {
            try
            {
                int errorCode = 0, handle = 0;
                int result = pp_eztrial1(Path, Field("Key") ?? "", ref errorCode, ref handle);
                if (handle != 0)
                    pp_lfclose(handle);
                return result == 0 && errorCode == 0;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is BadImageFormatException)
            {
                NConsole.WriteLine("Licence library not available: " + ex.Message);
                return false;
            }
        }

        [DllImport("keylib32v3.dll", EntryPoint = "pp_eztrial1")]
        private static extern int pp_eztrial1(string filename, string password, ref int errorcode, ref int lfhandle);
        [DllImport("keylib32v3.dll", EntryPoint = "pp_lfclose")]
        private static extern int pp_lfclose(int handle);
    }

    public static class Loader
    {
        // The licence file loaded last.
        public static LicenseFile LicenseFile { get; private set; }

        /// <summary>
        /// (Re)loads the configured licence file. When the file now on disk is older than the one
        /// loaded before, the earlier state is kept as a suspect.
        /// </summary>
        public static void LicenseFileInitialize(bool noahSystem)
        {
            var file = new LicenseFile(NoahConfiguration.Instance().LicenseFilePath);
            var previous = LicenseFile;
            if (previous != null)
            {
                file.Suspects.AddRange(previous.Suspects);
                if (previous.Path == file.Path && file.LastModified < previous.LastModified)
                    file.Suspects.Add(new SuspiciousFile { Path = previous.Path, LastModified = previous.LastModified, LastReadLine = previous.LastReadLine });
            }
            LicenseFile = file;
            NConsole.WriteDebug("License file of " + (noahSystem ? "Server" : "Studio") + " loaded: " + file.Path);
        }
    }
}
