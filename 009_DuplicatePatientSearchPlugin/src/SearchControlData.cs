using CommonControlsLibrary;
using CommonUtil;
using NoahSystemCS_SharedLib;
using System.Collections.Generic;

namespace DuplicatePatientSearchPlugin
{
    /// <summary>
    /// Static lists shared across the plugin. Nothing here resets them, so results from an earlier
    /// search stay until code elsewhere clears them.
    /// </summary>
    public class SearchControlData
    {
        public static ThreadSafeObservableCollection<DuplicatePatient> _groupedDuplicatePatients = new ThreadSafeObservableCollection<DuplicatePatient>();
        public static ThreadSafeObservableCollection<DuplicatePatient> _duplicatePatients = new ThreadSafeObservableCollection<DuplicatePatient>();
        public static List<MergePatientsSearchData> _searchDatas = new List<MergePatientsSearchData>();
        public static List<DuplicatePatientsData> _patientsData = new List<DuplicatePatientsData>();
    }
}
