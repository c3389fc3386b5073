/*
 * Serializable holder pairing one master patient id with an array of duplicate patient ids.
 * Nothing here checks that the master id is absent from the array or that the ids are distinct.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class MergeDuplicatePatientsData
    {
        int masterPatientId;
        
        public int MasterPatientId
        {
            get
            {
                return masterPatientId;
            }
            set
            {
                masterPatientId = value;
            }
        }

        int[] duplicatePatientIds;

        public int[] DuplicatePatientIds
        {
            get
            {
                return duplicatePatientIds;
            }
            set
            {
                duplicatePatientIds = value;
            }
        }
    }
}
