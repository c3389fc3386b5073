/*
 * Holds the database manager passed in at construction and offers the query, result-reduction and
 * patient-lookup members shared by the advanced search classes. As written, every list-returning
 * member and the DatabaseManager property yield null, ContinueSearch yields true, and
 * GetActionData sets both blobs to null. Callers must therefore check results for null before
 * using them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using NoahSystemCS_SharedLib;
using NOAHDatabaseCore;

namespace NoahDatabaseCore.AdvancedSearch
{
    internal class SearchHelper
    {
        #region Fields

        /// <summary>
        /// Readonly and assigned once in the constructor, so each helper stays bound to the manager
        /// it was created with.
        /// </summary>
        private readonly MSSQL2000DataManager _databaseManager;

        #endregion Fields

        #region Constructors

        internal SearchHelper(MSSQL2000DataManager mgr)
        {
            _databaseManager = mgr;
        }

        #endregion Constructors

        #region Properties

        internal MSSQL2000DataManager DatabaseManager => null;

        #endregion Properties

        #region Methods

        private string PutInDatabaseAndOwner(string instr)
        {
            return null;
        }

        internal List<int> DoQuery(SqlCommand command, string taskName)
        {
            return null;
        }

        /// <summary>
        /// Returns true whatever lists are passed, so a caller that uses it to decide whether to
        /// stop keeps searching.
        /// </summary>
        internal bool ContinueSearch(List<int> latestResultList, List<List<int>> multiResultList)
        {
            return true;
        }

        /// <summary>
        /// Returns null for any input, including an empty outer list.
        /// </summary>
        internal List<int> ReduceMultiResultList(List<List<int>> multiResultList)
        {
            return null;
        }

        private List<int> Intersect(List<int> list1, List<int> list2)
        {
            return null;
        }

        /// <summary>
        /// Used with fetching the Patient(Demographic) and Action(Data) information, used within QuickAccess,
        /// Journal and in History strips
        /// </summary>
        /// <returns></returns>
        public List<Tuple<Noah4Patient, List<Noah4Action>>> GetJournalActions()
        {
            return null;
        }

        /// <summary>
        /// Both out parameters must be assigned before the method returns; each is set to null for
        /// any id.
        /// </summary>
        public void GetActionData(int id, out byte[] publicBlob, out byte[] privateBlob)
        {
            publicBlob = null;
            privateBlob = null;
        }

        /// <summary>
        /// Get a List with PatientId and BirthDay for all patients in the database
        /// </summary>
        /// <returns></returns>
        public List<PatientIdBirthDay> GetAllPatientsIdAndBirthday()
        {
           return null;
        }
        #endregion Methods
    }
}
