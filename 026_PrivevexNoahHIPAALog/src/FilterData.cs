/*
 * A plain holder of filter criteria with no logic of its own: two pairs of nullable DateTime
 * bounds, string fields, and an AllDates flag that callers set, since nothing here derives it from
 * the dates.
 */
using System;

namespace Privevex.Noah.HIPAALog
{
    public class FilterData
    {
        #region -- Properties --
        /// <summary>
        /// Nullable so a bound can be left unset, and no check here keeps the from bound before the
        /// to bound.
        /// </summary>
        public DateTime? DateTimeFrom { get; set; }

        public DateTime? DateTimeTo { get; set; }

        public string UserInitials { get; set; }

        public string ComputerName { get; set; }

        public string Patient { get; set; }

        public string PatientNo { get; set; }

        public string PatientFirstName { get; set; }

        public string PatientMiddleName { get; set; }

        public string PatientLastName { get; set; }

        public string Activity { get; set; }

        public string NoahVersion { get; set; }

        public string User { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// True when neither date bound is set.
        /// </summary>
        public bool AllDates { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        #endregion
    }
}
