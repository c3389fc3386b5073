using CommonControlsLibrary;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DuplicatePatientSearchPlugin
{
    /// <summary>
    /// Static lists shared across the plugin. The search control clears the search results before
    /// each search.
    /// </summary>
    public class SearchControlData
    {
        public static ThreadSafeObservableCollection<DuplicatePatient> _groupedDuplicatePatients = new ThreadSafeObservableCollection<DuplicatePatient>();
        public static ThreadSafeObservableCollection<DuplicatePatient> _duplicatePatients = new ThreadSafeObservableCollection<DuplicatePatient>();
        public static List<MergePatientsSearchData> _searchDatas = new List<MergePatientsSearchData>();
        public static List<DuplicatePatientsData> _patientsData = new List<DuplicatePatientsData>();

        /// <summary>
        /// Asks the server for the groups of patients that match each other (no criteria are sent:
        /// the server applies its duplicate rule); each group's MatchId lists its patients. A
        /// server that does not answer the command gives an InvalidCastException.
        /// </summary>
        public static List<MergePatientsSearchData> SearchForDuplicatePatients(BusinessAPI businessApi)
        {
            object cmd = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.SearchForDuplicatePatientsAsync };
            businessApi.HandleNoahDataWrapper(ref cmd);
            return (List<MergePatientsSearchData>)cmd;
        }

        /// <summary>
        /// The list data of the given patients, as the server has them.
        /// </summary>
        public static List<DuplicatePatientsData> GetDuplicatePatientsData(BusinessAPI businessApi, List<int> patientsIds)
        {
            object cmd = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetDuplicatePatientsDataAsync, Data = patientsIds };
            businessApi.HandleNoahDataWrapper(ref cmd);
            return (List<DuplicatePatientsData>)cmd;
        }

        /// <summary>
        /// Takes the ids of every match group, skipping groups without a list. Example: groups
        /// [5,3] and [3,7] give [3,5,7].
        /// </summary>
        public static List<int> GetDuplicatePatientsIds(List<MergePatientsSearchData> searchDatas)
        {
            List<int> ids = new List<int>();

            foreach (var item in searchDatas)
            {
                if (item.MatchId != null)
                {
                    ids.AddRange(item.MatchId);
                }
            }

            ids.Sort();

            // Distinct keeps the order it is given, so the result stays in ascending order.
            return ids.Distinct().ToList();
        }

        /// <summary>
        /// Forms the rows of the list from the search results: one row per patient of each match
        /// group whose data came back, DuplicateId numbering the groups from 1, ordered by name
        /// and birth date within a group. A group with fewer than two such patients is left out.
        /// </summary>
        public static void GroupDuplicatePatients()
        {
            _groupedDuplicatePatients.Clear();
            int duplicateId = 0;
            foreach (MergePatientsSearchData searchData in _searchDatas)
            {
                List<DuplicatePatientsData> group = _patientsData.Where(p => searchData.MatchId != null && searchData.MatchId.Contains(p.ID)).ToList();
                if (group.Count < 2)
                    continue;
                duplicateId++;
                foreach (DuplicatePatient dp in group.Select(p => NewDuplicatePatient(duplicateId, p)).OrderBy(p => p.SortFullName).ThenBy(p => p.SortBirthDate))
                    _groupedDuplicatePatients.Add(dp);
            }
        }

        /// <summary>
        /// A row of the list; a birth date of DateTime.MinValue (none set) is shown empty, the
        /// gender as its code (the list converts it to text).
        /// </summary>
        private static DuplicatePatient NewDuplicatePatient(int duplicateId, DuplicatePatientsData data)
        {
            return new DuplicatePatient
            {
                DuplicateId = duplicateId,
                ID = data.ID,
                FirstName = data.FirstName,
                LastName = data.LastName,
                MiddleName = data.MiddleName,
                Gender = data.Gender.ToString(),
                BirthDate = data.BirthDate == DateTime.MinValue ? string.Empty : data.BirthDate.ToShortDateString(),
                SortBirthDate = data.BirthDate,
                City = data.City,
                SSNumber = data.SSNumber,
                PatientNo = data.PatientNo
            };
        }

        /// <summary>
        /// The patients of a group to compare: its selected patients in id order, with
        /// currentPatientId first and never repeated (it is included even when unticked). For
        /// example, selected {7, 3} with current 5 gives [5, 3, 7].
        /// </summary>
        public static List<int> IdsToMerge(int duplicateId, int currentPatientId)
        {
            // Sort the selected patients and put the currentPatientId on top for display purposes.
            List<int> selectedPatients = _groupedDuplicatePatients.Where(x => x.DuplicateId == duplicateId && x.Selected).Select(x => x.ID).OrderBy(x => x).ToList();

            if (!selectedPatients.Contains(currentPatientId)) // Always include the patient the row was clicked for
            {
                selectedPatients.Add(currentPatientId);
            }

            // Ensure the currentPatientId is at the top
            if (selectedPatients.IndexOf(currentPatientId) != 0)
            {
                selectedPatients.Remove(currentPatientId);
                selectedPatients.Insert(0, currentPatientId);
            }

            return selectedPatients;
        }

        /// <summary>
        /// After a merge the merged duplicates are gone: their rows leave every group, and a group
        /// left with fewer than two patients leaves the list.
        /// </summary>
        public static void RemoveMergedPatients(IEnumerable<int> idsMerged)
        {
            foreach (DuplicatePatient dp in _groupedDuplicatePatients.Where(x => idsMerged.Contains(x.ID)).ToList())
                _groupedDuplicatePatients.Remove(dp);
            foreach (DuplicatePatient dp in _groupedDuplicatePatients.GroupBy(x => x.DuplicateId).Where(g => g.Count() < 2).SelectMany(g => g).ToList())
                _groupedDuplicatePatients.Remove(dp);
        }

        /// <summary>
        /// The group after (or before) duplicateId in the list, wrapping round at either end; the
        /// group itself need not be listed any more. 0 when the list is empty.
        /// </summary>
        public static int NextDuplicateId(int duplicateId, bool forward)
        {
            List<int> ids = _groupedDuplicatePatients.Select(x => x.DuplicateId).Distinct().ToList();
            if (ids.Count == 0)
                return 0;
            if (forward)
                return ids.Where(x => x > duplicateId).DefaultIfEmpty(ids.First()).First();
            return ids.Where(x => x < duplicateId).DefaultIfEmpty(ids.Last()).Last();
        }
    }
}
