using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PRIVEVEX.Noah.CommonUtil;


namespace CommonUtil
{
    /// <summary>
    /// This class helps to collect chunks required to create a file.
    /// Further, it provides methods to get chunks out of file.
    /// </summary>
    public class SmartFileSplitter : IDisposable
    {

        public List<byte[]> _ListOfFileStreamObjects;

        private int _PackageSize; //Size in bytes
        private string _Tempfilenames;

        public int GetNumberOfFileChunks(string fileName)
        {

            CalculateSize(fileName); //Calculate the size of a chunk in bytes
            DateTime currentDate = DateTime.Now.ToUniversalTime();
            // The parts are joined without padding or separators; the name only needs to differ
            // from the existing file name, and two calls in the same millisecond give the same
            // name.
            _Tempfilenames = currentDate.Millisecond.ToString() + currentDate.Second.ToString() + currentDate.Minute.ToString() + currentDate.Hour.ToString() + currentDate.Day.ToString() + currentDate.Month.ToString() + currentDate.Year.ToString();


            int chunkCounter = 0;
            byte[] arrFileData = ReadAllFileAsByteArray(fileName);

            // Both branches group the bytes into chunks of _PackageSize; an empty file still
            // counts 1. Example: 10 bytes with size 4 gives 3, 8 bytes gives 2.
            if (arrFileData.Length >= _PackageSize
                 && arrFileData.Length % _PackageSize != 0) // if file cannot be devided into equal chunks 
            {
                var tempResult = from p in arrFileData
                                 group p by chunkCounter++ / _PackageSize into g
                                 select g.ToArray();

                chunkCounter = tempResult.Count();
            }

            else //if the remainder is zero the file can be devided into equal chunks
            {
                var tempResult = from p in arrFileData
                                 group p by chunkCounter++ / _PackageSize into g
                                 select g.ToArray();
                chunkCounter = tempResult.Count();
                if (chunkCounter == 0)
                    chunkCounter++;//always atleast 1 file so we always need atleast 1 
            }

            return chunkCounter;


        }

        /// <summary>
        /// _PackageSize must already be set by GetNumberOfFileChunks; chunkNo is zero-based and
        /// must be below the real group count, or ElementAt throws.
        /// </summary>
        public byte[] GetFileChunk(string fileName, int chunkNo)
        {

            int chunkCounter = 0;
            byte[] arrFileData = ReadAllFileAsByteArray(fileName);

            if (arrFileData.Length >= _PackageSize
                 && arrFileData.Length % _PackageSize != 0) // if file cannot be devided into equal chunks 
            {
                var tempResult = from p in arrFileData
                                 group p by chunkCounter++ / _PackageSize into g
                                 select g.ToArray();

                chunkCounter = tempResult.Count();


            }

            else //if the remainder is zero the file can be devided into equal chunks
            {
                var tempResult = from p in arrFileData
                                 group p by chunkCounter++ / _PackageSize into g
                                 select g.ToArray();
                chunkCounter = tempResult.Count();
                if (chunkCounter == 0)
                    chunkCounter++;//always atleast 1 file so we always need atleast 1 
            }

            //Write a chunk of a file
            chunkCounter = 0;
            var tempResult1 = from p in arrFileData
                              group p by chunkCounter++ / _PackageSize into g
                              select g.ToArray();
            using (Stream files = new MemoryStream(tempResult1.ElementAt(chunkNo).ToArray()))
            {
                byte[] buffer = new byte[files.Length];
                files.Read(buffer, 0, (int)files.Length);
                LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: Returning chunk No " + chunkNo + " " + buffer.Length + " bytes");
                return buffer;
            }


        }

        private byte[] ReadAllFileAsByteArray(string fileName)
        {
            using (Stream file = File.OpenRead(fileName))
            {
                byte[] buffer = new byte[file.Length];
                // A single Read is assumed to fill the buffer; files of 2 GB or more do not fit in
                // the int cast.
                file.Read(buffer, 0, (int)file.Length);

                return buffer;
            }
        }


        /// <summary>
        /// A helper method willing to create a merged file with the chunks stored before (loaded with GetChunks)
        /// </summary>
        /// <param name="fileName"></param>
        public string GetCollectCommand(string fileName)
        {
            // The path must contain a backslash; the file is renamed with the _Tempfilenames
            // prefix set by GetNumberOfFileChunks.
            string filename = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
            var path = fileName.Substring(0, fileName.LastIndexOf(@"\"));

            File.Move(fileName, path + @"\" + _Tempfilenames + filename); //assign temp filename so we do not need to overwrite files
            // Builds the command text: FileCollector, then the quoted original path, then the
            // quoted prefixed name.
            return @"FileCollector \""" + path + @"\" + filename + @"\"" " + "\"" + _Tempfilenames + filename + "\"";
        }

        public void SplitFile(string fileName)
        {
            int chunkCounter = 0;
            byte[] arrFileData = ReadAllFileAsByteArray(fileName);

            if (arrFileData.Length >= _PackageSize
                 && arrFileData.Length % _PackageSize != 0) // if file cannot be devided into equal chunks 
            {
                var tempResult = from p in arrFileData
                                 group p by chunkCounter++ / _PackageSize into g
                                 select g.ToArray();

                chunkCounter = tempResult.Count();
                LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: (file >=   package size ) devided by remainder Number Of Chunks = " + chunkCounter);


            }

            else //if the remainder is zero the file can be devided into equal chunks
            {
                var tempResult = from p in arrFileData
                                 group p by chunkCounter++ / _PackageSize into g
                                 select g.ToArray();
                chunkCounter = tempResult.Count();
                if (chunkCounter == 0)
                    chunkCounter++;//always atleast 1 file so we always need atleast 1 

                LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: (file >=  package size ) devided by Number Of Chunks = " + chunkCounter);
            }

            // Chunks start at the first byte, as in GetFileChunk, so only the last one may be shorter.
            chunkCounter = 0;
            var tempResult1 = from p in arrFileData
                             group p by chunkCounter++ / _PackageSize into g
                             select g.ToArray();
            _ListOfFileStreamObjects = tempResult1.ToList<byte[]>();
            LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: Loaded chunks " + _ListOfFileStreamObjects.Count);
        }

        private int CalculateSize(string fileName)
        {
            string packageSize = System.Configuration.ConfigurationManager.AppSettings["PackageSize"];
            int unit = 1; //If not specified, byes
            if (!String.IsNullOrWhiteSpace(packageSize))
            {
                LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: Found content of app.config key \"PackageSize\": " + packageSize);

                // Tests "M" before "K" and matches case; any other text is taken as bytes.
                // Example: "10K" gives 10000 and "2M" gives 2000000.
                if (packageSize.Contains("M")) //10M or 20M etc. 
                {
                    unit = 1000000;//M = Megabytes
                }
                else if (packageSize.Contains("K")) //10K or 20K etc. 
                {
                    unit = 1000;//K = kilobytes
                }
            }
            else LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: Could not find the app.config key \"PackageSize\": Using bytes as default!");

            // Throws when PackageSize is missing (null) or has no digits; a value of 0 leads to
            // divide-by-zero when chunking.
            string digits = new string(packageSize.Where(c => char.IsDigit(c)).ToArray());

            int userfilesize = Int32.Parse(digits);

            _PackageSize = userfilesize * unit;
            LoggerManager.ProcessDataLogger.Info("SmartFileSplitter: Setting Outgoing file splitting package size to: " + packageSize + "= " + _PackageSize + " bytes!");

            return 1;

        }

        public void Dispose()
        {
            _ListOfFileStreamObjects = null;

        }

    }
}
