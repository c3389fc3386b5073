using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using NoahLib;
using NoahServerPublic;

namespace NoahServerCore.OasCommunication
{
    /// <summary>
    /// The file of UUIDs the server still has to send to OAS (UnsentUuids.txt in the server's data
    /// folder, one a line).
    /// </summary>
    internal class ConfigFileHandler
    {
        private readonly string fileName = Path.Combine(ConfigFile.Values.DataFolder, "UnsentUuids.txt");

        public bool AreUnsentUuidsWaitingInFile()
        {
            return File.Exists(fileName) && File.ReadAllLines(fileName).Any(line => line.Trim() != "");
        }
    }
}

namespace NoahServerCore.SSF1Service
{
    /// <summary>
    /// Controls a Windows service: arguments "start" or "stop" and the service name.
    /// </summary>
    internal static class NoahServerServiceController
    {
        public static void Run(string[] args)
        {
            using (var controller = new ServiceController(args[1]))
            {
                LogHandler.LogInfo("NoahServerServiceController: " + args[0] + " " + args[1]);
                if (args[0] == "start")
                {
                    controller.Start();
                }
                else if (args[0] == "stop")
                {
                    controller.Stop();
                }
            }
        }
    }
}

namespace NoahServerCore.AssemblyCulture
{
    /// <summary>
    /// Installs the XSD schema files an assembly carries as resources into a folder.
    /// </summary>
    internal static class Manager
    {
        /// <summary>
        /// Writes every .xsd resource of the calling assembly whose name starts with the prefix into
        /// the folder; a version file there records the version installed, and the same or a later
        /// version is not installed again.
        /// </summary>
        public static void InstallXSDSchemaFilesFromResource(string resourcePrefix, string folder, Version version)
        {
            string versionFile = Path.Combine(folder, "XSDSchemaFiles.version");
            Version installed;
            if (File.Exists(versionFile) && Version.TryParse(File.ReadAllText(versionFile).Trim(), out installed) && installed >= version)
            {
                return;
            }

            Directory.CreateDirectory(folder);
            var assembly = typeof(Manager).Assembly;
            foreach (string name in assembly.GetManifestResourceNames().Where(n => n.StartsWith(resourcePrefix ?? "") && n.EndsWith(".xsd", StringComparison.OrdinalIgnoreCase)))
            {
                string fileName = name.Substring((resourcePrefix ?? "").Length).TrimStart('.');
                using (Stream resource = assembly.GetManifestResourceStream(name))
                using (Stream file = File.Create(Path.Combine(folder, fileName)))
                {
                    resource.CopyTo(file);
                }
            }
            File.WriteAllText(versionFile, version.ToString());
        }
    }
}
