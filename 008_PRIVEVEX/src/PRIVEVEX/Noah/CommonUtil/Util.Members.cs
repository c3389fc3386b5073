using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using CommonUtil;

namespace PRIVEVEX.Noah.CommonUtil
{
    public partial class Util
    {
        /// <summary>
        /// Set by NoahConfig while it runs.
        /// </summary>
        public static bool IsNoahConfigurable
        {
            get { return _isNoahConfigurable; }
            set { _isNoahConfigurable = value; }
        }

        /// <summary>
        /// The machine-wide temp folder shared by all users; the process temp folder where the
        /// machine has none (as under Mono).
        /// </summary>
        public static string GetTempPathAllUsers()
        {
            string temp = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
            return string.IsNullOrEmpty(temp) ? Path.GetTempPath() : Environment.ExpandEnvironmentVariables(temp);
        }

        /// <summary>
        /// The Noah installation folder (where this assembly lives), ending with a separator.
        /// </summary>
        public static string GetNoah4InstallationPath()
        {
            return Path.GetDirectoryName(typeof(Util).Assembly.Location) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// CommonApplicationData\PRIVEVEX\Noah\ConfigFiles, where the .cfg files are kept.
        /// </summary>
        public static string GetNoahDataPathConfigFiles()
        {
            return Path.Combine(NoahDataPath, "PRIVEVEX", "Noah", "ConfigFiles");
        }

        /// <summary>
        /// True when a TCP listener on this machine holds the port.
        /// </summary>
        public static bool IsPortInUse(uint port)
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(endPoint => endPoint.Port == port);
        }

        /// <summary>
        /// Deletes the files in each folder, given relative to CommonApplicationData; missing
        /// folders are skipped.
        /// </summary>
        public static void CleanLogDir(string[] logDirs)
        {
            foreach (string logDir in logDirs)
            {
                string dir = Path.Combine(BasePath, logDir);
                if (!Directory.Exists(dir))
                    continue;
                foreach (string file in Directory.GetFiles(dir))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// Copies the files of sourceDir into destinationDir (destination first), overwriting, and
        /// the sub-folders too when recursive is set.
        /// </summary>
        public static void CopyDirectory(string destinationDir, string sourceDir, bool recursive)
        {
            Directory.CreateDirectory(destinationDir);
            foreach (string file in Directory.GetFiles(sourceDir))
                File.Copy(file, Path.Combine(destinationDir, Path.GetFileName(file)), true);
            if (recursive)
                foreach (string dir in Directory.GetDirectories(sourceDir))
                    CopyDirectory(Path.Combine(destinationDir, Path.GetFileName(dir)), dir, true);
        }

        /// <summary>
        /// The protection part of the configuration database connection string; its source stays
        /// hidden, so this is null here.
        /// </summary>
        public static string GetTotalTime()
        {
            return new ArrayUtil().GetTotalTime();
        }

        /// <summary>
        /// Reads a value stored Base64-encoded (UTF-8), such as the backup account settings.
        /// </summary>
        public static string Decode(string encoded)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
        }

        public partial class NoahVersion
        {
            private void SetVersionValues(int fileMajorPart, int fileMinorPart, int fileBuildPart, int filePrivatePart, string patchVersion)
            {
                FileMajorPart = fileMajorPart;
                FileMinorPart = fileMinorPart;
                FileBuildPart = fileBuildPart;
                FilePrivatePart = filePrivatePart;
                PatchVersion = patchVersion;
            }
        }
    }
}
