using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using Privevex.Noah.HIPAALog.Properties;

namespace Privevex.Noah.HIPAALog.Activity
{
    /// <summary>
    /// Helpers of the log view: its grid columns and the text of an archive's months.
    /// </summary>
    public static class Lib
    {
        /// <summary>
        /// Puts the log's columns (date, user, computer, patient no., names, activity, version,
        /// notes) into the grid, headed by their texts, and starts sorting anew: newest first.
        /// </summary>
        public static void SetLogViewGridColumns(GridView grid, ref ListSortDirection sortDirection, ref string sortField, ref GridViewColumnHeader sortColumn)
        {
            string[,] columns =
            {
                { "DateTime", Resources.Date_Time2 }, { "User", Resources.User2 }, { "ComputerName", Resources.Computer },
                { "PatientNo", Resources.PatientNo2 }, { "PatientFirstName", Resources.PatientFirstName2 },
                { "PatientMiddleName", Resources.PatientMaidenName }, { "PatientLastName", Resources.PatientLastName2 },
                { "Activity", Resources.Activity2 }, { "NoahVersion", Resources.NoahVersion }, { "Notes", Resources.Notes2 },
            };
            for (int i = 0; i < columns.GetLength(0); i++)
            {
                Binding binding = new Binding(columns[i, 0]);
                if (i == 0)
                    binding.StringFormat = "MM/dd/yy h:mm tt";
                GridViewColumnHeader header = new GridViewColumnHeader { Content = columns[i, 1] };
                grid.Columns.Add(new GridViewColumn { Header = header, DisplayMemberBinding = binding });
                if (i == 0)
                    sortColumn = header;
            }
            sortDirection = ListSortDirection.Descending;
            sortField = "DateTime";
        }

        /// <summary>
        /// "Jan 2024" for an archive within one month, else "Jan 2024 – Mar 2024".
        /// </summary>
        public static string ConvertArchiveDateRangeToMonthYearString(DateTime from, DateTime to)
        {
            string first = from.ToString("MMM yyyy");
            string last = to.ToString("MMM yyyy");
            return first == last ? first : first + " – " + last;
        }
    }
}
