using System.Collections.Generic;
using System.Linq;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.InternalComponents;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// A patient field of a report page: the member printed in the field control, its caption in the
    /// label control.
    /// </summary>
    public class PatientPrintTag
    {
        public string _fieldControlName;
        public string _labelControlName;
        public PatientMemberName _patientMemberName;
        public string _labelText;
    }

    /// <summary>
    /// The print settings a report page is filled from (055's print configuration of a component):
    /// headlines, logo, patient name caption and format, and the patient fields of the first page.
    /// </summary>
    public class PrintUserConfiguration
    {
        /// <summary>
        /// The report pages have the eight field places of the configure control's first page.
        /// </summary>
        public const int NoOfPatientFields = 8;
        public string _headLine1;
        public string _headLine2;
        /// <summary>
        /// The logo picture (a BitmapImage), null for none.
        /// </summary>
        public object _userLogo;
        public string _patientNameLabel;
        public PatientNameFormat _patientNameFormat;
        public List<PatientPrintTag> _patientFieldsToPrint = new List<PatientPrintTag>();

        public PrintUserConfiguration(string headLine1, string headLine2, object userLogo, string patientNameLabel, PatientNameFormat patientNameFormat, PrintConfigurationComboBoxSelection[] selections)
        {
            _headLine1 = headLine1;
            _headLine2 = headLine2;
            _userLogo = userLogo;
            _patientNameLabel = patientNameLabel;
            _patientNameFormat = patientNameFormat ?? PatientNameFormat.Default;
            foreach (PrintConfigurationComboBoxSelection selection in (selections ?? new PrintConfigurationComboBoxSelection[0]).Take(NoOfPatientFields))
            {
                int n = _patientFieldsToPrint.Count + 1;
                _patientFieldsToPrint.Add(new PatientPrintTag { _fieldControlName = "Con" + n, _labelControlName = "lbl" + n, _patientMemberName = selection.PatientMember, _labelText = selection.LabelText });
            }
        }

        public string GetPatientName(BusinessSystemExternalControlsLibrary.Patient patient)
        {
            return _patientNameFormat.FormattedName(patient.FirstName, patient.MiddleName, patient.LastName);
        }
    }

    /// <summary>
    /// The current user's print settings of a component, stored as manufacturer data through the
    /// business API.
    /// </summary>
    public class UserSignature
    {
        readonly BusinessAPI _businessApi;
        readonly ComponentName _componentName;

        public UserSignature(BusinessAPI businessApi, ComponentName componentName)
        {
            _businessApi = businessApi;
            _componentName = componentName;
        }

        /// <summary>
        /// The user's settings, else the company default, else the region's built-in default.
        /// </summary>
        public PrintUserConfiguration GetUserConfiguration()
        {
            PrintConfigurationData cnf = new PrintConfiguration(new PrintManufacturerDataAccess(_businessApi), _businessApi.LanguageID, _businessApi.RegionID, _componentName, false, false, true).CnfData;
            return new PrintUserConfiguration(cnf.HeadLine1, cnf.HeadLine2, cnf.UserLogo, cnf.PatientNameLabel, cnf.PatientNameFormat, cnf.ComboBoxSelections);
        }
    }
}
