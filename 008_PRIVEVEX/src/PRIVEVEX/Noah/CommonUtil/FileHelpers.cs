using System.IO;
using Newtonsoft.Json;

namespace PRIVEVEX.Noah.CommonUtil
{
    internal static class JSONOperator
    {
        internal static string ObjectToJSON(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }

    internal static class FileOperator
    {
        internal static byte[] ReadFileToBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }
    }

    /// <summary>
    /// The File_Hashes file that XMLReader reads, beside this assembly.
    /// </summary>
    internal static class FileDictionaryPath
    {
        internal static readonly string XmlPath = Path.Combine(Path.GetDirectoryName(typeof(FileDictionaryPath).Assembly.Location), "File_Hashes.xml");
    }
}
