using System;
using System.Collections.Generic;
using Patient = BusinessSystemExternalControlsLibrary.Patient;

namespace PatientManagerServer
{
    /// <summary>
    /// The sorted patient list as the server pages it: the first page is read when the list is
    /// made, LoadFromBuffer hands on the next patients (reading further pages as needed) in
    /// patientsToAdd. Pages count from 1; a page size of 0 reads all patients at once.
    /// </summary>
    public class PatientList
    {
        private readonly PatientManager _patientManager;
        private readonly int _pageSize;
        private readonly string _columns;
        private readonly string _sortInf;
        private readonly bool _sortByRecentAction;
        private readonly int _userID;
        private readonly List<Patient> _buffer = new List<Patient>();
        private int _nextPage = 1;
        private bool _allRead;

        /// <summary>
        /// The patients handed on by the last LoadFromBuffer (the first page after the list is made).
        /// </summary>
        public List<Patient> patientsToAdd;

        public PatientList(PatientManager patientManager, int pageSize, string columns, string sortInf, bool bSortByRecentAction, int userID)
        {
            _patientManager = patientManager;
            _pageSize = pageSize;
            _columns = columns;
            _sortInf = sortInf;
            _sortByRecentAction = bSortByRecentAction;
            _userID = userID;
            LoadFromBuffer(pageSize > 0 ? pageSize : int.MaxValue);
        }

        public void LoadFromBuffer(int count)
        {
            while (_buffer.Count < count && !_allRead)
            {
                List<Patient> page;
                _patientManager.GetPatientSorted(_pageSize, _nextPage++, _columns, _sortInf, out page, _sortByRecentAction, _userID, null);
                _buffer.AddRange(page);
                _allRead = _pageSize <= 0 || page.Count < _pageSize;
            }
            int n = Math.Min(Math.Max(count, 0), _buffer.Count);
            patientsToAdd = _buffer.GetRange(0, n);
            _buffer.RemoveRange(0, n);
        }
    }
}
