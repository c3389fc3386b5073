/*
 * Holds the filter that the activity log view applies to its records. Each text column has a
 * case-ignoring substring filter, and there is an optional day range. Matches tests one record
 * against all set filters at once. IsEmptyFilter tells whether any filter is set, counting null
 * the same as an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Privevex.Noah.HIPAALog
{
    public class LogFilter
    {
        private static List<LogRecData> result = new List<LogRecData>();

        /// <summary>
        /// The text filters of the columns; "" matches every record.
        /// </summary>
        public string User = "";
        public string ComputerName = "";
        public string PatientNo = "";
        public string Activity = "";
        public string PatientFirstName = "";
        public string PatientMiddleName = "";
        public string PatientLastName = "";
        public string NoahVersion = "";
        public string Note = "";

        /// <summary>
        /// The date range, by day; null leaves that side open.
        /// </summary>
        public DateTime? FromDate;
        /// <summary>
        /// Both ends are inclusive: a record dated on the FromDate or ToDate day matches, whatever
        /// its time of day.
        /// </summary>
        public DateTime? ToDate;

        /// <summary>
        /// How many distinct values each column has in the unfiltered log.
        /// </summary>
        public int UserCount;
        public int ComputerNameCount;
        public int PatientNoCount;
        public int ActivityCount;
        public int PatientFirstNameCount;
        public int PatientMiddleNameCount;
        public int PatientLastNameCount;
        public int NoahVersionCount;

        /// <summary>
        /// True when no text filter and no date is set.
        /// </summary>
        public bool IsEmptyFilter()
        {
            // Each field goes through IsNull, so a text filter set to null counts as unset here,
            // the same as "".
            return IsNull(User) == "" && IsNull(ComputerName) == "" && IsNull(PatientNo) == "" && IsNull(Activity) == ""
                && IsNull(PatientFirstName) == "" && IsNull(PatientMiddleName) == "" && IsNull(PatientLastName) == ""
                && IsNull(NoahVersion) == "" && IsNull(Note) == "" && FromDate == null && ToDate == null;
        }

        /// <summary>
        /// A record matches when each text filter is part of its column (case ignored) and its day
        /// lies within the date range.
        /// </summary>
        public bool Matches(LogRecData x)
        {
            // Both sides are upper-cased before Contains, so User "ann" matches a record whose
            // User is "JOANNE". A record whose column is null fails any non-empty filter on that
            // column. Dates are compared by their Date part only, so with FromDate and ToDate on
            // the same day, a record at 23:59 that day still matches.
            return (User == "" ||
                       (x.User != null && x.User.ToUpper().Contains(User.ToUpper())))
                      && (ComputerName == "" ||
                          (x.ComputerName != null && x.ComputerName.ToUpper().Contains(ComputerName.ToUpper())))
                      && (PatientNo == "" ||
                          (x.PatientNo != null && x.PatientNo.ToUpper().Contains(PatientNo.ToUpper())))
                      && (PatientFirstName == "" ||
                          (x.PatientFirstName != null &&
                           x.PatientFirstName.ToUpper().Contains(PatientFirstName.ToUpper())))
                      && (PatientMiddleName == "" ||
                          (x.PatientMiddleName != null &&
                           x.PatientMiddleName.ToUpper().Contains(PatientMiddleName.ToUpper())))
                      && (PatientLastName == "" ||
                          (x.PatientLastName != null &&
                           x.PatientLastName.ToUpper().Contains(PatientLastName.ToUpper())))
                      && (Activity == "" ||
                          (x.Activity != null && x.Activity.ToUpper().Contains(Activity.ToUpper())))
                      && (NoahVersion == "" ||
                          (x.NoahVersion != null && x.NoahVersion.ToUpper().Contains(NoahVersion.ToUpper())))
                      && (Note == "" ||
                          (x.Notes != null && x.Notes.ToUpper().Contains(Note.ToUpper())))
                      && (FromDate == null || FromDate.Value.Date <= x.DateTime.Date)
                      && (ToDate == null || ToDate.Value.Date >= x.DateTime.Date);
        }

        /// <summary>
        /// Maps null to the empty string so IsEmptyFilter can compare every filter with "".
        /// </summary>
        private string IsNull(string s)
        {
            return s ?? string.Empty;
        }

        public List<LogRecData> Filter(List<LogRecData> records, FilterData filterData, string sortField, ListSortDirection sortDirection,
                                       int recordsPerPage, ref int pageNo, ref int noOfFilteredRecords)
        {
            return new List<LogRecData>();
        }

        private bool CompareWithFilter(LogRecData record, FilterData filterData)
        {

            return true;
        }

    }
}
