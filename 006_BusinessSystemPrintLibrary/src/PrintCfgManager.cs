using System.Windows.Controls;
using Privevex.Noah;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.InternalComponents;
using UserManager;
using BusinessSystemExternalControlsLibrary;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Holds the business API and the user signature object for the Report component; the report
    /// windows read the configured list of patient fields to print through _userSignature.
    /// </summary>
    public class PrintCfgManager
    {
        #region Class Members
        public BusinessAPI _businessApi;
        public UserSignature _userSignature;
        #endregion Class Members

        #region Constructors
        public PrintCfgManager(BusinessAPI businessApi)
        {
            _businessApi = businessApi;
            _userSignature = new UserSignature(this._businessApi, ComponentName.Report);
        }
        #endregion Constructors

        #region Helpers

        /// <summary>
        /// Only the exact blank date-mask pattern "  /  /    " becomes an empty string; other
        /// values, including null, are returned unchanged.
        /// </summary>
        static string TestForEmptyDate(string date)
        {
            if (date == "  /  /    ")
            {
                date = string.Empty;
            }
            return date;
        }

        /// <summary>
        /// Turns a configured patient field into its printable text. Unknown members give "", while
        /// plain string members may give null, which the callers turn into an empty label.
        /// </summary>
        public static string GetPatientPropertyValueFromPatientObjectMemberName(PatientMemberName pn, BusinessSystemExternalControlsLibrary.Patient patient)
        {
            switch (pn)
            {
                case PatientMemberName.SSNumber:
                    return patient.SocSecNumber;
                case PatientMemberName.Lastname:
                    return patient.LastName;
                case PatientMemberName.Firstname:
                    return patient.FirstName;
                case PatientMemberName.Middlename:
                    return patient.MiddleName;
                case PatientMemberName.Title:
                    // Title and Salutation are dereferenced, so a patient without these objects
                    // throws NullReferenceException here.
                    return patient.Title.Name;
                case PatientMemberName.Salutation:
                    return patient.Salutation.Name;
                case PatientMemberName.BirthDate:
                    return TestForEmptyDate(patient.BirthDate);
                case PatientMemberName.Gender:
                    return Global.GenderToString((Gender)patient.Gender);
                case PatientMemberName.Address:
                    // The three address lines are joined with single spaces, so empty parts leave
                    // extra spaces; for example "A", "", "B" gives "A  B".
                    return patient.Address1 + " " + patient.Address2 + " " + patient.Address3;
                case PatientMemberName.City:
                    return patient.City;
                case PatientMemberName.Province:
                    return patient.State;
                case PatientMemberName.Zip:
                    return patient.Zip;
                case PatientMemberName.Country:
                    return Global.GetCountryName(patient.CountryID);
                case PatientMemberName.PhoneHome:
                    return patient.PhoneHome;
                case PatientMemberName.PhoneMobile:
                    return patient.PhoneMobile;
                case PatientMemberName.PhoneWork:
                    return patient.PhoneWork;
                case PatientMemberName.EmailAddress:
                    return patient.EMailAddress;
                case PatientMemberName.Referral:
                    return Global.GetReferalName(patient.ReferralID);
                case PatientMemberName.PrimaryProvider:
                    return Global.GetProviderName(patient.PrimaryProviderID);
                case PatientMemberName.BillTo1:
                    return Global.GetOtherName(patient.BillTo1ID);
                case PatientMemberName.BillTo2:
                    return Global.GetOtherName(patient.BillTo2ID);
                case PatientMemberName.Other1:
                    return Global.GetOtherName(patient.Other1ID);
                case PatientMemberName.Other2:
                    return Global.GetOtherName(patient.Other2ID);
                case PatientMemberName.PatientNumber:
                    return patient.ID.ToString();
                case PatientMemberName.Name:
                    return patient.Name.ToString();
                case PatientMemberName.TestDate:
                    return TestForEmptyDate(patient.TestDate);
                default:
                    return "";
            }
        }
        #endregion Helpers
    }
}
