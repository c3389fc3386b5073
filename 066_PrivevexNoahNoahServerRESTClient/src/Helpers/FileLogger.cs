using System;
using System.IO;

namespace Privevex.Noah.NoahServerRESTClient.Helpers
{
    /// <summary>
    /// A log file at a path relative to the folder of an assembly (its folders are made on start).
    /// </summary>
    class FileLogger
    {
        private readonly string path;

        public FileLogger(string assemblyLocation, string relativePath)
        {
            path = Path.Combine(Path.GetDirectoryName(assemblyLocation), relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public void StartLogging(bool append)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!append)
            {
                File.WriteAllText(path, string.Empty);
            }
            File.AppendAllText(path, DateTime.Now.ToString("o") + " logging started" + Environment.NewLine);
        }

        public string GetCurrentLogFilePath()
        {
            return path;
        }
    }
}
