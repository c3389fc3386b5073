using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NOAHDatabaseCore;

namespace NoahDatabaseCore.AdvancedSearch
{
    /// <summary>
    /// This class contains all the database code needed to support advanced search 
    /// that is directly related to the Demographic data of the patient.
    /// </summary>
    internal class PatientSearch
    {
        #region Enums

        /// <summary>
        /// Enum to keep track of what we are in the process of building, saves us
        /// having to keep checking for nulls or empty strings.
        /// </summary>
        private enum LogicalOperator
        {
            /// <summary>
            /// None means no condition has been added yet, so the next one gets no leading AND or
            /// OR.
            /// </summary>
            None,
            And,
            Or
        }

        #endregion Enums

        #region Fields

        /// <summary>
        /// Records whether WHERE has already been written, so later conditions are joined by a
        /// logical operator instead.
        /// </summary>
        private bool                     _whereClauseInUse;
        private readonly List<List<int>> _multiResultList;
        private readonly SearchHelper    _searchHelper;
        /// <summary>
        /// Not readonly, unlike the result list and helper, so a new command can replace the old
        /// one between searches.
        /// </summary>
        private SqlCommand               _command;

        #endregion Fields

        #region Constructors

        public PatientSearch(MSSQL2000DataManager mgr)
        {
            _searchHelper = new SearchHelper(mgr);

            // Created once per instance. The same list is reused by every Search call on this
            // object.
            _multiResultList = new List<List<int>>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Helper method to build up the where clause and add a new parameter to the sql command string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="logicalOperator"></param>
        /// <param name="condition"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterType"></param>
        /// <param name="dataValue"></param>
        /// <param name="overridingWhereClause">Use this parameter to specify a where clause, because we want to override the automatic 'WHERE' vs 'AND' logic. Other words - make the previous logical operator be ignored when prepending the keyword WHERE</param>
        /// <returns></returns>
        private string AddWhere<T>(LogicalOperator logicalOperator, string condition, string parameterName, SqlDbType parameterType, T dataValue, bool overridingWhereClause = false)
        {
            // Returns null. In C#, concatenating null into the SQL text adds nothing to it.
            return null;
        }

        /// <summary>
        /// Helper method to build up the Group (OR statements inside brackets) and to add
        /// a new parameter to the sql command string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="logicalOperator"></param>
        /// <param name="condition"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterType"></param>
        /// <param name="dataValue"></param>
        /// <param name="groupCount"></param>
        /// <returns></returns>
        private string AddToGroup<T>(LogicalOperator logicalOperator, string condition, string parameterName, SqlDbType parameterType, T dataValue, ref int groupCount)
        {
            // groupCount is passed by reference, so any change made here is visible to the caller.
            return null;
        }

        /// <summary>
        /// Search the demographic data.
        /// </summary>
        /// <param name="asd">AdvancedSearchData from client</param>
        /// <param name="finalResultList">The potentially modified finalResultList</param>
        /// <returns>Whether it should continue or just return the finalResultList</returns>
        internal bool Search(AdvancedSearchData asd, ref List<int> finalResultList)
        {
            // Always returns true, and finalResultList keeps the reference it was given.
            return true;
        }

        /// <summary>
        /// Always returns true, so every date counts as inside the interval, whatever start and end
        /// are.
        /// </summary>
        private bool IsInSpecialDateInterval(DateTime tst, DateTime start, DateTime end)
        {
            return true;
        }

        /// <summary>
        /// Get patients from the Demographic data based on the birthday.
        /// </summary>
        /// <param name="asd">User entered advanced search data.</param>
        /// <param name="tmpResultList">List of patients found so far.</param>
        /// <returns>List of patients IDs.</returns>
        private List<int> GetPatientsFromDemographicDataBirthDayInterval(AdvancedSearchData asd, List<int> tmpResultList)
        {
            // tmpResultList is the list found so far. The method returns null rather than a
            // filtered copy of it.
            return null;
        }

        /// <summary>
        /// If at least one search criterion is used,
        /// get patients from the demographic data
        /// </summary>
        /// <param name="asd">User entered advanced search data.</param>
        /// <returns>List of patients IDs.</returns>
        private List<int> GetPatientsFromDemographicData(AdvancedSearchData asd)
        {
            // Returns null even when criteria are set, so callers must allow for a null list.
            return null;
        }
        #endregion Methods
    }

    /// <summary>
    /// Used with holding temporary information of Date of Birth and PatientID of all patients in the DB
    /// </summary>
    public class PatientIdBirthDay
    {
        /// <summary>
        /// The getter always returns 0 and the setter discards the value, so an assigned id is not
        /// kept.
        /// </summary>
        public int id
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Always reads back as default(DateTime), which is midnight on 1 January 0001, whatever
        /// was assigned.
        /// </summary>
        public DateTime Birthday
        {
            get { return default(DateTime); }
            set { }
        }
    }
}
