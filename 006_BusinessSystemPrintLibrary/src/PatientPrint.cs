/*
 * Prints a patient's record on one page. Print builds the window's named controls and then walks
 * PrintFields, fetching each mapped patient member through PrintCfgManager and writing it into the
 * Label of that name. It adds today's date and prints border3, laid out to the printer's printable
 * area.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using Privevex.Noah;
using Privevex.Noah.InternalComponents;
using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.BusinessAPI;
using PrintObj = System.Windows.Controls.PrintDialog;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Interaction logic for PatientPrint.xaml
    /// </summary>
    public partial class PatientPrint : Window
    {
        #region Constructors
        /// <summary>
        /// The named controls of PatientPrint.xaml are made by Print.
        /// </summary>
        public PatientPrint()
        {
        }
        #endregion

        #region IPrintableComponent Members
        /// <summary>
        /// Returns true without using the patient.
        /// </summary>
        public bool PrintPreview(BusinessSystemExternalControlsLibrary.Patient patient)
        {
            return true;
        }

        /// <summary>
        /// Prints the patient's data, one field a line, and today's date. The named controls are
        /// made here, as in the report windows.
        /// </summary>
        public void Print(BusinessSystemExternalControlsLibrary.Patient patient, ref System.Windows.Controls.PrintDialog printDlg)
        {
            InitializeComponent();
            // The cast needs every key of PrintFields to name a Label in PatientPrint.xaml: a
            // missing name gives a NullReferenceException, and another control type gives an
            // InvalidCastException. A null value prints as empty.
            foreach (KeyValuePair<string, PatientMemberName> field in PrintFields)
            {
                ((Label)FindName(field.Key)).Content = PrintCfgManager.GetPatientPropertyValueFromPatientObjectMemberName(field.Value, patient) ?? string.Empty;
            }
            // Today's date in the current culture's short format, not the patient's date or an
            // action's date.
            lblReportDate.Content = DateTime.Today.ToShortDateString();
            PrintCfgManager.PrintPage(border3, printDlg, Title);
        }

        /// <summary>
        /// Maps label names in PatientPrint.xaml to patient members. It holds 27 entries; Id and
        /// CreateDate are not among them, so those members never print on this page.
        /// </summary>
        static readonly Dictionary<string, PatientMemberName> PrintFields = new Dictionary<string, PatientMemberName>
        {
            { "lblSSNo", PatientMemberName.SSNumber }, { "lblLastName", PatientMemberName.LastName }, { "lblFirstName", PatientMemberName.FirstName },
            { "lblMiddleName", PatientMemberName.MiddleName }, { "lblTitle", PatientMemberName.Title }, { "lblSalutation", PatientMemberName.Salutation },
            { "lblBirthdate", PatientMemberName.BirthDate }, { "lblGender", PatientMemberName.Gender }, { "lblAddress1", PatientMemberName.Address1 },
            { "lblAddress2", PatientMemberName.Address2 }, { "lblAddress3", PatientMemberName.Address3 }, { "lblCity", PatientMemberName.City },
            { "lblProvince", PatientMemberName.Province }, { "lblZip", PatientMemberName.PostalCode }, { "lblCountry", PatientMemberName.Country },
            { "lblPhoneHome", PatientMemberName.HomeTelephone }, { "lblPhoneMobile", PatientMemberName.MobileTelephone }, { "lblPhoneWork", PatientMemberName.WorkTelephone },
            { "lblEmail", PatientMemberName.Email }, { "lblRefferal", PatientMemberName.Referral }, { "lblPhysician", PatientMemberName.Physician },
            { "lblInsurance1", PatientMemberName.Insurance1 }, { "lblInsurance2", PatientMemberName.Insurance2 }, { "lblOther1", PatientMemberName.Other1 },
            { "lblOther2", PatientMemberName.Other2 }, { "lblPatientNo", PatientMemberName.PatientNo }, { "lblCreatedby", PatientMemberName.CreatedBy }
        };
        #endregion

        void SaveBmp(RenderTargetBitmap objImage)
        {
            return;
        }
    }
}
