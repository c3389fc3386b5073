/*
 * Sorts log records by a column and direction kept in static state. That state is shared by every
 * caller, so the next Sort call uses whatever SortingColumn and SortingDirection were set last.
 * Each named column is the primary key, with ties broken by DateTime ascending. Any other column
 * value sorts by DateTime alone in the chosen direction. With no column set, the input list itself
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;


namespace Privevex.Noah.HIPAALog
{
    public class LogSort
    {
        /// <summary>
        /// Null means no sort has been chosen. Because the field is static, a choice made by one
        /// caller carries over to every later call.
        /// </summary>
        private static SortField? _sortingColumn;

        /// <summary>
        /// Starts as Descending, so the first chosen column sorts high-to-low unless the direction
        /// is set as well.
        /// </summary>
        private static ListSortDirection _sortingDirection = ListSortDirection.Descending;

        public static SortField? SortingColumn
        {
            get { return _sortingColumn; }
            set { _sortingColumn = value; }
        }

        public static ListSortDirection SortingDirection
        {
            get { return _sortingDirection; }
            set { _sortingDirection = value; }    
        }

        /// <summary>
        /// Except when no column is set, the result is a new list. The input list is left in its
        /// original order.
        /// </summary>
        public static List<LogRecData> Sort(List<LogRecData> records)
        {
            // Returns the caller's own list instance, not a copy, so any change to the result also
            // changes the input.
            if (!_sortingColumn.HasValue)
                return records;
            switch (_sortingColumn)
            {
                case SortField.ActivityType:
                    // The direction applies only to the primary key, and the DateTime tie-break
                    // stays ascending either way. For example, types "B" at time 1, "A" at time 2
                    // and "B" at time 3 sorted descending give B(1), B(3), A(2). Strings are
                    // compared with the default comparer, so null values come first when
                    // ascending.
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.ActivityType).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.ActivityType).ThenBy(entry => entry.DateTime).ToList();
                case SortField.ActivityInfo:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.ActivityInf).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.ActivityInf).ThenBy(entry => entry.DateTime).ToList();
                case SortField.ComputerName:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.ComputerName).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.ComputerName).ThenBy(entry => entry.DateTime).ToList();
                case SortField.NoahVersion:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.NoahVersion).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.NoahVersion).ThenBy(entry => entry.DateTime).ToList();
                case SortField.Patient:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.Patient).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.Patient).ThenBy(entry => entry.DateTime).ToList();
                case SortField.UserInitials:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.UserInitials).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.UserInitials).ThenBy(entry => entry.DateTime).ToList();
                case SortField.Notes:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.Notes).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.Notes).ThenBy(entry => entry.DateTime).ToList();
                case SortField.PatientFirstName:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.PatientFirstName).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.PatientFirstName).ThenBy(entry => entry.DateTime).ToList();
                case SortField.PatientMiddleName:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.PatientMiddleName).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.PatientMiddleName).ThenBy(entry => entry.DateTime).ToList();
                case SortField.PatientLastName:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.PatientLastName).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.PatientLastName).ThenBy(entry => entry.DateTime).ToList();
                case SortField.PatientNo:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.PatientNo).ThenBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.PatientNo).ThenBy(entry => entry.DateTime).ToList();
                // Reached for any SortField value without its own case. Here DateTime is the only
                // key, and it follows the chosen direction.
                default:
                    return _sortingDirection == ListSortDirection.Ascending ?
                        records.OrderBy(entry => entry.DateTime).ToList() :
                        records.OrderByDescending(entry => entry.DateTime).ToList();
            }
        }
    }
}
