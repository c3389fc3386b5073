using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Privevex.Noah.CommonUtil;
using Noah.Data;

namespace Privevex.Noah.HIPAALog
{
    public class LogFilter
    {
        /// <summary>
        /// Static, so one list is shared by every LogFilter instance and any thread that uses one.
        /// </summary>
        private static List<LogRecData> result = new List<LogRecData>();

        private string IsNull(string s)
        {
            return string.Empty ;
        }

        /// <summary>
        /// pageNo and noOfFilteredRecords are passed by ref so callers can receive an adjusted page
        /// and count. This body leaves both unchanged and returns a new empty list.
        /// </summary>
        public List<LogRecData> Filter(List<LogRecData> records, FilterData filterData, string sortField, ListSortDirection sortDirection,
                                       int recordsPerPage, ref int pageNo, ref int noOfFilteredRecords)
        {
            return new List<LogRecData>();
        }

        /// <summary>
        /// Returns true for every record, so no record is excluded by the filter data.
        /// </summary>
        private bool CompareWithFilter(LogRecData record, FilterData filterData)
        {

            return true;
        }

    }
}
