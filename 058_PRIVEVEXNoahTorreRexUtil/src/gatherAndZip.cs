using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    /// <summary>
    /// Copies each component's log files into a temp folder, adds installer logs, and packs the
    /// whole folder into Noah.zip.
    /// </summary>
    class gatherAndZip
    {
        /// <summary>
        /// This method checks the DirectoryPath exists. And save this DirectoryPathes to an array
        /// If the path exists. 
        /// Files were copied to a zip file.
        /// </summary>
        public string GatherAndZip()
        {

            // The zip sits inside the folder it packs; the old one is removed first, and ZipFolder
            // skips it by name so the archive does not pack itself.
            Directory.CreateDirectory(tempFolder);
            string zipPath = Path.Combine(tempFolder, "Noah.zip");
            if (File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }

            GatherLogFolders();

            // Each entry is a folder that a PRIVEVEX key names.
            foreach (string privevexKey in privevexKeys)
            {
                //Check if any files for key are there! There can be also a PRIVEVEX key which is not noah.
                if (Directory.GetFiles(privevexKey, "*.log*", SearchOption.AllDirectories).Length > 0)
                {
                    // The folder's own name names the target folder.
                    string destinationDirectory = Path.Combine(tempFolder, new DirectoryInfo(privevexKey).Name);

                    //Check if logs folder exists.
                    if (!Directory.Exists(destinationDirectory))
                    {
                        Directory.CreateDirectory(destinationDirectory);
                    }

                    ZipLogFiles(privevexKey, destinationDirectory);


                }
                else
                {
                    // Each key without logs overwrites the same log.txt, so only the last such key
                    // is recorded.
                    System.IO.File.WriteAllText(Path.Combine(tempFolder, "log.txt"), "Es wurden keine Log Files im Verzeichnis " + privevexKey + " gefunden");
                }
            }


			// Must come before zipping so the installer logs land in the archive.
			CopyInstallerFiles(tempFolder);

            // Disposing the stream writes the zip directory and closes the file.
            using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(zipPath)))
            {
                ZipFolder(tempFolder, tempFolder, zipStream);
            }

            return zipPath;

        }


        /// <summary>
        /// Fills privevexKeys with the log folders that the values of the PRIVEVEX keys name.
        /// </summary>
        public void GatherLogFolders()
        {
            // Refilled on each call, so keys from an earlier run do not carry over.
            privevexKeys = new ArrayList();
            GetSubKeys(Registry.LocalMachine.OpenSubKey(@"Software\PRIVEVEX", false));
            // Both the native and the WOW64 view are read, so keys from 32- and 64-bit installs
            // are all collected.
            GetSubKeys(Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\PRIVEVEX", false));
        }

        /// <summary>
        /// This method creates the target path and copies every logfile to this point.
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        private static void ZipLogFiles(string sourcePath, string targetPath)
        {
            var logFilesFromSourcePath = Directory.GetFiles(sourcePath, "*.log*", SearchOption.AllDirectories);

            for (int i = 0; i < logFilesFromSourcePath.Length; i++)
            {
                // Files from subfolders are flattened into one folder, and files with the same
                // name overwrite each other since overwrite is true.
                File.Copy(logFilesFromSourcePath[i], targetPath + @"\" + Path.GetFileName(logFilesFromSourcePath[i]), true);
            }
        }

        /// <summary>
        /// Method that writes the Zip file with all logs in the installation directory.
        /// </summary>
        /// <param name="RootFolder"></param>
        /// <param name="CurrentFolder"></param>
        /// <param name="zStream"></param>
        private static void ZipFolder(string RootFolder, string CurrentFolder, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zStream)
        {
            // Subfolders are handled before the files of this folder, so deeper entries come first
            // in the archive.
            string[] SubFolders = Directory.GetDirectories(CurrentFolder);

            foreach (string Folder in SubFolders)
                ZipFolder(RootFolder, Folder, zStream);

            // A root of C:\Temp\TorreRexs and a current folder of C:\Temp\TorreRexs\Client give
            // "\Client/"; the root itself gives "/", which gets no entry.
            string relativePath = CurrentFolder.Substring(RootFolder.Length) + "/";

            if (relativePath.Length > 1)
                zStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(relativePath));

            foreach (string file in Directory.GetFiles(CurrentFolder))
                if (!string.Equals(file, Path.Combine(RootFolder, "Noah.zip"), StringComparison.OrdinalIgnoreCase))
                    AddFileToZip(zStream, relativePath, file);
        }

        /// <summary>
        /// Helper Method to add a single file to zip file
        /// </summary>
        /// <param name="zStream">Stream</param>
        /// <param name="relativePath">Ordner</param>
        /// <param name="file">filePath</param>
        private static void AddFileToZip(ICSharpCode.SharpZipLib.Zip.ZipOutputStream zStream, string relativePath, string file)
        {
            byte[] buffer = new byte[4096];

            // For the root folder the "/" is dropped, so its files sit at the top of the archive.
            string fileRelativePath = ((relativePath.Length > 1) ? relativePath : string.Empty) + System.IO.Path.GetFileName(file);

            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileRelativePath);

            entry.DateTime = System.IO.File.GetLastWriteTime(file);

            zStream.PutNextEntry(entry);

            int sourceBytes;
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(file))
            {

                // The loop ends on a zero-byte read, which still makes one Write call of length 0.
                do
                {
                    sourceBytes = fileStream.Read(buffer, 0, buffer.Length);
                    zStream.Write(buffer, 0, sourceBytes);
                } while (sourceBytes > 0);

            }
        }

		/// <summary>
		/// The last Log or Error Output from the Installer will zipped with.
		/// </summary>
		/// <param name="tempFolder"></param>
		private static void CopyInstallerFiles(string tempFolder)
		{
			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
			// Looks in %AppData%\<PUBLISHER>\<ProductName>-Service, which is the current user's
			// profile.
			string appFolder = Path.Combine(dirInfo.FullName, Application.Setup.PUBLISHER, Application.Setup.ProductName + "-Service");
			//Installer Dateien sammeln
			if (Directory.Exists(appFolder))
			{
				// Only the top level of that folder is read; *.log here does not match rotated
				// files such as .log.1, unlike the *.log* pattern used above.
				var setupLogs = Directory.GetFiles(appFolder, "*.log", SearchOption.TopDirectoryOnly);

				for (int i = 0; i < setupLogs.Length; i++)
				{
					File.Copy(setupLogs[i], tempFolder + @"\" + Path.GetFileName(setupLogs[i]), true);
				}

				setupLogs = Directory.GetFiles(appFolder, "*.err", SearchOption.TopDirectoryOnly);

				for (int i = 0; i < setupLogs.Length; i++)
				{
					File.Copy(setupLogs[i], tempFolder + @"\" + Path.GetFileName(setupLogs[i]), true);
				}
			}
		}

		/// <summary>
		/// This method checks the evenType
		/// </summary>
		/// <param name="eventLogType"></param>
		/// <returns></returns>
		private string GetEventType(EventLogEntryType eventLogType)
        {
            // It is Information by default
            string eventLabel = "INFORMATION";
            // Any value outside the named cases keeps the INFORMATION default.
            switch (eventLogType)
            {
                case EventLogEntryType.Error:
                    eventLabel = "ERROR";
                    break;
                case EventLogEntryType.Information:
                    eventLabel = "INFORMATION";
                    break;
                case EventLogEntryType.FailureAudit:
                    eventLabel = "FAILUREAUDIT";
                    break;
                case EventLogEntryType.SuccessAudit:
                    eventLabel = "SUCCESSAUDIT";
                    break;
                case EventLogEntryType.Warning:
                    eventLabel = "WARNING";
                    break;
                default:
                    break;
            }
            return eventLabel;
        }
        
        //Array of the log folders the privevex keys name (GatherLogFolders)
        public ArrayList privevexKeys;

        //Temp folder for creating the zip file
        static string tempFolder = Path.Combine(Path.GetTempPath(), "TorreRexs");
        
        /// <summary>
        /// Method loops through the registry hive for subfolders
        /// </summary>  
        /// <param name="SubKey"></param>
        /// <returns>The existing folders the values of the Noah keys name</returns>
        private void GetSubKeys(RegistryKey SubKey)
        {


            if (SubKey != null)
            {

                String[] subKeyNames = SubKey.GetSubKeyNames();

                foreach (string valueName in SubKey.GetValueNames())
                {
                    string folder = SubKey.GetValue(valueName) as string;
                    if (!String.IsNullOrEmpty(folder) && Directory.Exists(folder) && !privevexKeys.Contains(folder))
                    {
                        privevexKeys.Add(folder);
                    }
                }

                //loop through all the keys
                foreach (string keyName in subKeyNames)
                {

                    RegistryKey subKey = SubKey.OpenSubKey(keyName);

                    GetSubKeys(subKey);

                }
            }
        }
    }
}
