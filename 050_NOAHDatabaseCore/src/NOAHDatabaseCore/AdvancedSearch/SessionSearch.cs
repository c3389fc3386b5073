using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NoahSystemCS_SharedLib;
using NOAHDatabaseCore;

namespace NoahDatabaseCore.AdvancedSearch
{
    /// <summary>
    /// Session-based patient search. It keeps its own helper and result list, like the other search
    /// classes.
    /// </summary>
    internal class SessionSearch
    {
        #region Fields

        private readonly List<List<int>> _multiResultList;
        private readonly SearchHelper    _searchHelper;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Helper class that extends SearchHelper to find sessions that match various search criteria
        /// </summary>
        /// <param name="mgr"></param>
        public SessionSearch(MSSQL2000DataManager mgr)
        {
            // The helper is built from the given manager and is never replaced, because the field
            // is readonly.
            _searchHelper = new SearchHelper(mgr);

            // One list per instance, reused by every Search call on this object.
            _multiResultList = new List<List<int>>();
        }

        #endregion Constructors

        #region Methods

        internal bool Search(AdvancedSearchData asd, ref List<int> finalResultList)
        {
            // Always returns true and leaves finalResultList unchanged.
            return true;
        }


        /// <summary>
        /// Get patients from the session data.
        /// </summary>
        /// <param name="asd">User entered advanced search data.</param>
        /// <returns>List of patients IDs.</returns>
        private List<int> GetPatientsFromSessionsData(AdvancedSearchData asd)
        {
            // Returns null, not an empty list, for any search data.
            return null;
        }
        /// <summary>
        /// Returns a list of patients that match the user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="lat"></param>
        /// <param name="minDate"> </param>
        /// <param name="maxDate"> </param>
        /// <returns></returns>
        private List<int> GetPatientsWithActionsInDateIntervalByUser(string userName, LastActionType? lat, DateTime minDate, DateTime maxDate)
        {
            // lat is nullable, so a search can be made without an action type. The method returns
            // null for any user name or date range.
            return null;
        }

        /// <summary>
        /// Returns a list of all patients in the period between minDate and maxDate.
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="minDate"></param>
        /// <param name="maxDate"></param>
        /// <returns></returns>
        private List<int> GetPatientsWithActionsInDateInterval(LastActionType? lat, DateTime minDate, DateTime maxDate)
        {
            // Returns null for every date interval, including one where minDate is after maxDate.
            return null;
        }

        #endregion Methods
    }
}
