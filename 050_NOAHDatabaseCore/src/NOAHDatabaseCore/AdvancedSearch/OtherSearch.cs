using System.Collections.Generic;
using PRIVEVEX.Noah.CommonUtil;
using NOAHDatabaseCore;

namespace NoahDatabaseCore.AdvancedSearch
{
    /// <summary>
    /// This class contains all the database code needed to support advanced search 
    /// that is not directly related to the Demographic data of the patient.
    /// So things like Categories, and other data.
    /// </summary>
    internal class OtherSearch
    {
        #region Fields

        /// <summary>
        /// Holds the partial result lists for a search. It is created once in the constructor and
        /// never replaced, because the field is readonly.
        /// </summary>
        private readonly List<List<int>> _multiResultList;
        private readonly SearchHelper    _searchHelper;

        #endregion Fields

        #region Constructors

        public OtherSearch(MSSQL2000DataManager mgr)
        {
            // Each search class wraps the same data manager in its own SearchHelper, so the
            // helpers share the manager but no other state.
            _searchHelper = new SearchHelper(mgr);

            _multiResultList = new List<List<int>>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Search 
        /// </summary>
        /// <param name="asd"></param>
        /// <param name="finalResultList"></param>
        /// <returns></returns>
        internal bool Search(AdvancedSearchData asd, ref List<int> finalResultList)
        {
            // Always returns true and leaves finalResultList as passed in, so a caller that reads
            // the result as "continue" always goes on.
            return true;
        }

        /// <summary>
        /// Search Category.
        /// </summary>
        /// <param name="asd"></param>
        /// <param name="finalResultList"></param>
        /// <returns></returns>
        internal bool SearchCategory(AdvancedSearchData asd, ref List<int> finalResultList)
        {
            // Same contract as Search: always true, and finalResultList is not changed.
            return true;
        }

        /// <summary>
        /// If any, get the list of patients from Categories.
        /// </summary>
        /// <param name="asd">User entered advanced search data.</param>
        /// <returns>List of patients IDs.</returns>
        private List<int> GetPatientFromCategories(AdvancedSearchData asd)
        {
            // Returns null, not an empty list, so a caller has to check for null before
            // intersecting the result.
            return null;
        }

        /// <summary>
        /// Get patients from Other Data
        /// </summary>
        /// <param name="asd">User entered advanced search data.</param>
        /// <returns>List of patients IDs.</returns>
        private List<int> GetPatientsFromOtherDataBasedOnActionUserName(AdvancedSearchData asd)
        {
            return null;
        }

        /// <summary>
        /// Get patients from Other Data based on the patient user name.
        /// </summary>
        /// <param name="asd">User entered advanced search data.</param>
        /// <returns>List of patients IDs.</returns>
        private List<int> GetPatientsFromOtherDataBasedOnPatientUserName(AdvancedSearchData asd)
        {
            return null;
        }
        #endregion Methods
    }
}
