/*
 * Searches journal data as part of the advanced search. The class is built over the SQL Server
 * data manager, and its Search method takes the parameters and the final result list by ref and
 * reports a bool. It keeps a SearchHelper, a SqlCommand and a list of int lists, and it has a
 * private check of a public blob against a filter string.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using PRIVEVEX.Noah.CommonUtil;
using NOAHDatabaseCore;
using NoahDataObjects;
using NoahDatabaseCore.AdvancedSearch;
using NoahDatabaseCore.Audiogram;
using AudiogramAccess = NoahDatabaseCore.Audiogram.AudiogramAccess;
using AudiometerManufacturerIds = PRIVEVEX.Noah.CommonUtil.AudiometerManufacturerIds;


namespace NoahDatabaseCoreCE.AdvancedSearch
{
    internal class JournalDataSearch
{
    /// <summary>
    /// None is explicitly 0, so a default-initialised LogicalOperator reads as None; And is 1 and
    /// Or is 2.
    /// </summary>
    private enum LogicalOperator
    {
        None = 0,
        And,
        Or
    }
    private SearchHelper _searchHelper;
    private SqlCommand _command;
    private readonly List<List<int>> _multiResultList;

    public JournalDataSearch(MSSQL2000DataManager mgr)
    {

    }

    internal bool Search(AdvancedSearchData asd, ref List<int> finalResultList)
    {
        return true;
    }

    private List<int> GetPatientsFromSearchParameters(AdvancedSearchData asd)
    {
        return null;
    }


    private bool GetStringFromBlob(byte[] publicBlob, string filter)
    {
        return true;
    }
}
}
