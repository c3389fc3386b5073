/*
 * Holds one parsed entry of the activity log and formats it as a single readable line. Parse
 * splits a pipe-separated line, rejects it unless it has at least eleven fields and a readable
 * date, and then fills the date, user, computer, patient number and name parts, activity, version,
 * notes and Notes2 fields. It also stamps the caller's running number as ID. ToString builds the
 * line from the date plus the ActivityType, ActivityInf, Patient and UserInitials fields, which
 * Parse never sets, so on a freshly parsed record those parts come out empty. LogSort orders lists
 * of these records by their properties.
 */
using System;
using System.Text;


namespace Privevex.Noah.HIPAALog
{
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
        private string _user;//User
        private string _activity;//Activity
        private string _notes2;//Notes2
        private int _id;//ID

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string Activity
        {
            get { return _activity; }
            set { _activity = value; }
        }

        /// <summary>
        /// The rest of the line after the date, '|'-separated; shown field by field as the tool tip
        /// of the record.
        /// </summary>
        public string Notes2
        {
            get { return _notes2; }
            set { _notes2 = value; }
        }

        /// <summary>
        /// The record's position in the list as read (1 for the first).
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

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
        /// One line of the activity log as the NOAH client hands it on
        /// ("ID|Date|User|Computer|PatNo|First|Middle|Last|Activity|Ver|Notes"), numbered id; null
        /// for a line without a readable date or with fewer fields.
        /// </summary>
        public static LogRecData Parse(string line, int id)
        {
            string[] lineVars = line.Split(new[] {"|"}, StringSplitOptions.None);

            // More than 10 parts means indices 0 to 10 all exist, so every lineVars[n] read below
            // is in range. A line with exactly ten pipes splits into eleven parts and is accepted.
            if (lineVars.Length > 10)
            {
                // A failed TryParse leaves testDate at default(DateTime), which equals new
                // DateTime(0), so the check below catches unreadable dates. A line whose date
                // parses to exactly DateTime.MinValue is also rejected.
                DateTime testDate = new DateTime(0);
                DateTime.TryParse(lineVars[1], out testDate);

                if (testDate == new DateTime(0))
                    return null;
            }
            else
                return null;

            // With a count of 3, the third part keeps every later '|' intact. For example,
            // "a|b|c|d" gives "a", "b" and "c|d", so Notes2 holds the whole line from the user
            // field onward.
            var lineVarsNotes2 = line.Split(new[] {"|"}, 3, StringSplitOptions.None);
            string notes2 = "";
            if (lineVarsNotes2.Length >= 3)
                notes2 = lineVarsNotes2[2];

            LogRecData rec = new LogRecData();

            // This parse cannot fail, because TryParse has already accepted the same text under
            // the same culture.
            rec.DateTime = DateTime.Parse(lineVars[1]);
            rec.User = lineVars[2];
            rec.ComputerName = lineVars[3];
            rec.PatientNo = lineVars[4];
            rec.PatientFirstName = lineVars[5];
            rec.PatientMiddleName = lineVars[6];
            rec.PatientLastName = lineVars[7];
            // Field 0, the ID in the line, is never read. The record's ID comes from the id
            // argument instead.
            rec.Activity = lineVars[8];
            rec.NoahVersion = lineVars[9];
            // Only field 10 lands in Notes. Any text after an eleventh '|' appears only in Notes2.
            rec.Notes = lineVars[10];
            rec.Notes2 = notes2;
            rec.ID = id;
            return rec;
        }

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

        public override string ToString()
        {
            // Produces "<long date> at <long time>; <patient>;<computer>;<activity info>;Operator:
            // <initials>; <activity type><notes>". The date and time use the current culture's
            // long formats.
            string patientName;
            StringBuilder stringBuilder = new StringBuilder();
            DateTime dateTime = this._dateTime;
            StringBuilder dateBuilder = stringBuilder.Append(dateTime.ToLongDateString()).Append(" at ");
            dateTime = this._dateTime;
            StringBuilder timeBuilder = dateBuilder.Append(dateTime.ToLongTimeString()).Append("; ");
            string patient = this._patient;
            if (patient != null)
            {
                // Null is kept as null rather than passed on. Both outcomes end up as an empty
                // piece once String.Concat joins the parts.
                patientName = HIPAALogPlugIn.AddEscapeAndQuotesPersonName(patient);
            }
            else
            {
                patientName = null;
            }
            // String.Concat turns each null element into an empty string, so unset fields leave
            // their separators standing. The activity type and notes are joined with no space
            // between them.
            string[] parts = new string[] { patientName, ";", this._computerName, ";", this._activityInf, ";Operator: ", this._userInitials, "; ", this._activityType, this._notes };
            return timeBuilder.Append(String.Concat(parts)).ToString();
        }
    }
}
