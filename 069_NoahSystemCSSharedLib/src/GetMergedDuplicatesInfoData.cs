/*
 * Holds the result of a merge as serializable state: an int master id, a creation timestamp and a
 * dictionary from int keys to lists of ints. Each property reads and writes its backing field with
 * no checks.
 */
using System;
using System.Collections.Generic;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class GetMergedDuplicatesInfoData
    {
        int mergeMasterId;
        
        public int MergeMasterId
        {
            get
            {
                return mergeMasterId;
            }
            set
            {
                mergeMasterId = value;
            }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue until it is assigned.
        /// </summary>
        DateTime createDate;
        
        public DateTime CreateDate
        {
            get
            {
                return createDate;
            }
            set
            {
                createDate = value;
            }
        }

        /// <summary>
        /// Null until assigned. The getter returns this same dictionary instance, so a caller that
        /// edits it changes this object.
        /// </summary>
        Dictionary<int, List<int>> duplicatePatientIdsAndActions;
        
        public Dictionary<int, List<int>> DuplicatePatientIdsAndActions
        {
            get
            {
                return duplicatePatientIdsAndActions;
            }
            set
            {
                duplicatePatientIdsAndActions = value;
            }
        }
    }
}
