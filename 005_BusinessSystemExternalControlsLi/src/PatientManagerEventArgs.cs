/*
 * Event payload carrying whichever patient-manager data the raiser sets: sort and column strings,
 * an active patient, a list of IDs, a search flag or removed patients. Each constructor fills only
 * its own properties, and the rest stay null or false. Message, IsAdvancedSearch and
 * RemovedPatients are set only through their setters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BusinessSystemExternalControlsLibrary
{
	public class PatientManagerEventArgs : EventArgs
	{
		#region Event args type constructors
		public PatientManagerEventArgs()
		{ }

		public PatientManagerEventArgs(string sortInfo)
		{
			this.SortInfo = sortInfo;
		}

		public PatientManagerEventArgs(string columnsToDisplay, string sortInfo)
		{
			this.SortInfo = sortInfo;
			this.ColumnsToDisplay = columnsToDisplay;
		}

		public PatientManagerEventArgs(Patient activePatient)
		{
			this.ActivePatient = activePatient;
		}

        public PatientManagerEventArgs(List<int> patientIDs)
        {
            // The list is stored by reference, so later changes the raiser makes to it are visible
            // to handlers.
            this.PatientIDs = patientIDs;
        }
		#endregion

		#region properties

		#region public string Message
		public string Message { get; set; }
		#endregion

		#region public string SortInfo
		public string SortInfo { get; set; }
		#endregion

		#region public string ColumnsToDisplay
		public string ColumnsToDisplay { get; set; }
		#endregion

		#region public Patient ActivePatient
		public Patient ActivePatient { get; set; }
		#endregion

		#region public List<int> PatientIDs
        public List<int> PatientIDs { get; set; }
		#endregion

		#region public bool IsAdvancedSearch{ get; set; }
		public bool IsAdvancedSearch { get; set; }
		#endregion

        #region ObservableCollection<Patient> RemovedPatients { get; set; }
        public ObservableCollection<Patient> RemovedPatients { get; set; }
        #endregion

		#endregion
	}
}
