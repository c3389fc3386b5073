using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PRIVEVEX.Noah.CommonUtil;

namespace CommonProcessingPackage.ActionConverter
{
    /// <summary>
    /// The input of a COM converter: data type, from and to format (Int16 each), then the data.
    /// </summary>
    internal static class PackageData
    {
        internal static byte[] Package(short dataType, short fromFormat, short toFormat, byte[] data)
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(dataType);
                bw.Write(fromFormat);
                bw.Write(toFormat);
                bw.Write(data);
                bw.Flush();
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// The converter table of the COM converter registry: one "ProgID,DataType,From,To" line per
    /// converter, UTF-8.
    /// </summary>
    internal class PublicVariables
    {
        private string[] _lines = new string[0];

        internal void ReadData(byte[] data)
        {
            _lines = Encoding.UTF8.GetString(data).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal List<CActionConverter> GetActionConverterInfCOM(bool reduceLogging)
        {
            var result = new List<CActionConverter>();
            foreach (string line in _lines)
            {
                string[] f = line.Split(',');
                result.Add(new CActionConverter(true, "", f[0], short.Parse(f[1]), short.Parse(f[2]), short.Parse(f[3]), true));
            }
            return result;
        }
    }
}

namespace PRIVEVEX.Noah.NoahDataInterface
{
    /// <summary>
    /// The COM converter registry (ProgID PRIVEVEX.DataConversion.ActionConverter).
    /// </summary>
    internal interface IPrivevexDataProcess
    {
        byte[] ActionConverters();
    }
}
