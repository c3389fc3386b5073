/*
 * Holds the three string values of one additional masking point (stimulus level, masking level and
 * status), each a read-write property over its own private field, with no checks or conversion.
 */
namespace NoahDatabaseCoreCloud.Helpers.ActionConverters.TempCopyFromNoahClient
{
    class AdditionalMaskingPoint
    {

        private string _additionalStimulusLevel;
        private string _additionalMaskingLevel;
        private string _additionalMaskingPointStatus;

	    public string AdditionalStimulusLevel
        {
            get 
            { 
                return _additionalStimulusLevel; 
            }
            set 
            { 
                _additionalStimulusLevel = value; 
            }
        }

        public string AdditionalMaskingLevel
        {
            get 
            { 
                return _additionalMaskingLevel; 
            }
            set 
            { 
                _additionalMaskingLevel = value; 
            }
        }


        /// <summary>
        /// The status is free text; no set of allowed values is enforced, so any string, null
        /// included, is stored as given.
        /// </summary>
        public string AdditionalMaskingPointStatus
        {
             get 
            { 
                return _additionalMaskingPointStatus; 
            }
             set 
            { 
                _additionalMaskingPointStatus = value; 
            }
        }

    }
}
