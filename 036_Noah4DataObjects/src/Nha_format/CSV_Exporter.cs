using System.Data;
using System.Data.SqlClient;

namespace Nha_format
{
    //
    // 서비스:: 데이터 Export관련 클래스
    //
    class CSV_Exporter
    {
        public static void CreateCSVFile(DataTable dt, string strFilePath)
        {

        }
    }
}
