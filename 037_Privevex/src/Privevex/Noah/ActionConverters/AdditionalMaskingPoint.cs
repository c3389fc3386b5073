/*
 * Holds three string values for an additional masking point (a stimulus level, a masking level and
 * a status), each behind a plain get/set property with no checks.
 */
namespace Privevex.Noah.ActionConverters
{
    class AdditionalMaskingPoint
    {
        /// <summary>
        /// Each backing field stays null until its property is set.
        /// </summary>
        string additionalStimulusLevel;
        string additionalMaskingLevel;
        string additionalMaskingPointStatus;


        public string AdditionalStimulusLevel
        {
            get { return additionalStimulusLevel; }
            set { additionalStimulusLevel = value; }
        }
    

        public string AdditionalMaskingLevel
        {
            get { return additionalMaskingLevel; }
            set { additionalMaskingLevel = value; }
        }

        public string AdditionalMaskingPointStatus
        {
            get { return additionalMaskingPointStatus; }
            set { additionalMaskingPointStatus = value; }
        }

    }
}
