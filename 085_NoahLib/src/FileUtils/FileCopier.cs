using System.Collections.Generic;
using System.IO;

namespace NoahLib.FileUtils
{
    /// <summary>
    /// Copies a set of files, named relative to one source folder, into a destination folder.
    /// </summary>
    public class FileCopier
    {
        private readonly string sourceFolder;
        private readonly string destinationFolder;
        private readonly List<string> files = new List<string>();

        public FileCopier(string sourceFolder, string destinationFolder)
        {
            this.sourceFolder = sourceFolder;
            this.destinationFolder = destinationFolder;
        }

        public void AddFile(string fileName)
        {
            files.Add(fileName);
        }

        // Creates the destination folder if needed; existing copies are overwritten.
        public void DoTheCopy()
        {
            Directory.CreateDirectory(destinationFolder);
            foreach (var f in files)
                File.Copy(Path.Combine(sourceFolder, f), Path.Combine(destinationFolder, f), true);
        }
    }
}
