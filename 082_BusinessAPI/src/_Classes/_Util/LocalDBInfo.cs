using System;
using System.IO;

namespace Privevex.Noah.BusinessAPI._Classes._Util
{
    /// <summary>
    /// Where this machine keeps its local NOAH data (the folder a migration reads).
    /// </summary>
    public class LocalDBInfo
    {
        public string DataPath { get; set; }

        public LocalDBInfo CreateNew()
        {
            return new LocalDBInfo { DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX", "Noah") };
        }
    }
}
