using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Nha_format
{
    //
    // 서비스:: 데이터 Export관련 클래스
    //
    class CSV_Exporter
    {
        // Writes the column names, then one line per row; a value holding a comma, quote or line
        // break is quoted with its quotes doubled, and DBNull is written empty.
        public static void CreateCSVFile(DataTable dt, string strFilePath)
        {
            using (StreamWriter sw = new StreamWriter(strFilePath, false, Encoding.UTF8))
            {
                sw.WriteLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName))));
                foreach (DataRow row in dt.Rows)
                {
                    sw.WriteLine(string.Join(",", row.ItemArray.Select(v => Quote(Convert.ToString(v, CultureInfo.InvariantCulture)))));
                }
            }
        }

        static string Quote(string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
