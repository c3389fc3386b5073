using System;
using System.Text;


namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// One audit log entry. Fields are plain storage with no validation, so any string field may be
    /// null.
    /// </summary>
    public class LogRecData
    {
        //Records
        private string _activityType;//ActivityType
        private string _activityInf;//ActivityInf
        private string _computerName;//ComputerName
        private DateTime _dateTime;//DateTime
        private string _noahVersion;//NoahVersion
        private string _notes;//Notes
        private string _patient;//Patient
        private string _userInitials;//UserInitials
        private string _patientFirstName;//Patient first name
        private string _patientMiddleName;//Patient middle name
        private string _patientLastName;//Patient last name
        private string _patientNo;//PatientNo

        public string ActivityInf
        {
            get { return _activityInf; }
            set { _activityInf = value; }
        }

        public string ActivityType
        {
            get { return _activityType; }
            set { _activityType = value; }
        }

        public string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        public string NoahVersion
        {
            get { return _noahVersion; }
            set { _noahVersion = value; }
        }

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        public string Patient
        {
            get { return _patient; }
            set { _patient = value; }
        }

        public string UserInitials
        {
            get { return _userInitials; }
            set { _userInitials = value; }
        }
         /// <summary>
        /// Patient first name
        /// </summary>
        public string PatientFirstName
        {
            get { return _patientFirstName; }
            set { _patientFirstName = value; }
        }
        /// <summary>
        /// Patient middle name
        /// </summary>
        public string PatientMiddleName
        {
            get { return _patientMiddleName; }
            set { _patientMiddleName = value; }
        }
        /// <summary>
        /// Patient last name
        /// </summary>
        public string PatientLastName
        {
            get { return _patientLastName; }
            set { _patientLastName = value; }
        }
        /// <summary>
        /// PatientNumber
        /// </summary>
        public string PatientNo
        {
            get { return _patientNo; }
            set { _patientNo = value; }
        }

        /// <summary>
        /// Doubles every backslash and appends one closing quote, but adds no opening quote. For
        /// example a\b becomes a\\b". A null input gives null.
        /// </summary>
        private static string AddEscapeAndQuotes(string oldS)
        {
            StringBuilder builder;
            if (oldS == null)
            {
                builder = null;
            }
            else
            {
                builder = new StringBuilder(oldS.Replace("\\", "\\\\"));
            }
            return builder == null ? null : builder.Append("\"").ToString();
        }

        /// <summary>
        /// Gives "&lt;long date&gt; at &lt;long time&gt;; " followed by the other fields. Both
        /// halves use the current culture, so the text differs between machines.
        /// </summary>
        public override string ToString()
        {
            string patientName;
            StringBuilder stringBuilder = new StringBuilder();
            DateTime dateTime = this._dateTime;
            StringBuilder dateBuilder = stringBuilder.Append(dateTime.ToLongDateString()).Append(" at ");
            dateTime = this._dateTime;
            StringBuilder timeBuilder = dateBuilder.Append(dateTime.ToLongTimeString()).Append("; ");
            string patient = this._patient;
            if (patient != null)
            {
                // The patient name is escaped by the plug-in's person-name helper, not by the
                // local AddEscapeAndQuotes. A null patient skips the call and leaves the name slot
                // empty.
                patientName = HIPAALogPlugIn.AddEscapeAndQuotesPersonName(patient);
            }
            else
            {
                patientName = null;
            }
            // String.Concat turns null elements into empty strings, so a missing field leaves its
            // separators in place, as in ";;". ActivityType and Notes are joined with no separator
            // between them.
            string[] parts = new string[] { patientName, ";", this._computerName, ";", this._activityInf, ";Operator: ", this._userInitials, "; ", this._activityType, this._notes };
            return timeBuilder.Append(String.Concat(parts)).ToString();
        }
    }
}
