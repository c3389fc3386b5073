/*
 * Shared helpers for the report windows: reading patient values by member name, filling a page's
 * header and common fields from the user's report print configuration, and laying out and printing
 * a page. An instance ties a BusinessAPI to a UserSignature for the report component. FillPage
 * reads the configuration through that UserSignature, while the static helpers take the
 * configuration and the page as arguments. The speech reports call the static helpers and reach
 * the configuration through the public _userSignature field. Labels are looked up by name with
 * FindName, and SetContent skips any name a page lacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Audiogram200;
using Privevex.Noah;
using Privevex.Noah.ExternalComponents;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.InternalComponents;
using UserManager;
using BusinessSystemExternalControlsLibrary;

namespace BusinessSystemPrintLibrary
{
    public class PrintCfgManager
    {
        #region Class Members
        public BusinessAPI _businessApi;
        public UserSignature _userSignature;
        #endregion Class Members

        #region Constructors
        /// <summary>
        /// Also replaces the static Global.BusinessApi shared across the library, as
        /// CustomReportText does.
        /// </summary>
        public PrintCfgManager(BusinessAPI businessApi)
        {
            _businessApi = businessApi;
            Global.BusinessApi = businessApi;
            // The UserSignature is fixed to ComponentName.Report, so every page filled here uses
            // the report print configuration.
            _userSignature = new UserSignature(this._businessApi, ComponentName.Report);
        }
        #endregion Constructors

        #region Helpers

        /// <summary>
        /// A date never set (DateTime.MinValue) becomes an empty string, any other the short date.
        /// </summary>
        static string TestForEmptyDate(DateTime date)
        {
            return date == DateTime.MinValue ? string.Empty : date.ToShortDateString();
        }

        /// <summary>
        /// Maps a member name to the patient's value as text. Dates go through TestForEmptyDate, so
        /// an unset date prints as empty. Gender is cast to GenderEnum and named by
        /// Global.GenderToString, Id is the number as text, and any member not listed returns an
        /// empty string. Other values are returned as stored and may be null, which the shown
        /// callers turn into empty text.
        /// </summary>
        public static string GetPatientPropertyValueFromPatientObjectMemberName(PatientMemberName pn, BusinessSystemExternalControlsLibrary.Patient patient)
        {
            switch (pn)
            {
                case PatientMemberName.SSNumber:
                    return patient.SSNumber;
                case PatientMemberName.LastName:
                    return patient.LastName;
                case PatientMemberName.FirstName:
                    return patient.FirstName;
                case PatientMemberName.MiddleName:
                    return patient.MiddleName;
                case PatientMemberName.Title:
                    return patient.Title;
                case PatientMemberName.Salutation:
                    return patient.Salutation;
                case PatientMemberName.BirthDate:
                    return TestForEmptyDate(patient.BirthDate);
                case PatientMemberName.Gender:
                    return Global.GenderToString((GenderEnum)patient.Gender);
                case PatientMemberName.Address1:
                    return patient.Address1;
                case PatientMemberName.Address2:
                    return patient.Address2;
                case PatientMemberName.Address3:
                    return patient.Address3;
                case PatientMemberName.City:
                    return patient.City;
                case PatientMemberName.Province:
                    return patient.Province;
                case PatientMemberName.PostalCode:
                    return patient.ZipCode;
                case PatientMemberName.Country:
                    return patient.Country;
                case PatientMemberName.HomeTelephone:
                    return patient.HomeTelephone;
                case PatientMemberName.MobileTelephone:
                    return patient.MobileTelephone;
                case PatientMemberName.WorkTelephone:
                    return patient.WorkTelephone;
                case PatientMemberName.Email:
                    return patient.EMail;
                case PatientMemberName.Referral:
                    return patient.Referral;
                case PatientMemberName.Physician:
                    return patient.Physician;
                case PatientMemberName.Insurance1:
                    return patient.Insurance1;
                case PatientMemberName.Insurance2:
                    return patient.Insurance2;
                case PatientMemberName.Other1:
                    return patient.Other1;
                case PatientMemberName.Other2:
                    return patient.Other2;
                case PatientMemberName.Id:
                    return patient.ID.ToString();
                case PatientMemberName.PatientNo:
                    return patient.PatientNo;
                case PatientMemberName.CreateDate:
                    return TestForEmptyDate(patient.CreateDate);
                case PatientMemberName.CreatedBy:
                    return patient.CreatedBy;
                default:
                    return "";
            }
        }

        /// <summary>
        /// The session of an audiogram action of format 200; null for other formats.
        /// </summary>
        public static TAudioSession200 GetAudiogramSession(Privevex.Noah.BusinessAPI.Action action)
        {
            // The && check stops before parsing when the format differs or PublicData is null.
            return action.DataType.Format == 200 && action.PublicData != null ? ParseAudiogramActionData200.ParseData(action.PublicData) : null;
        }

        /// <summary>
        /// What the audiogram report pages share with the speech reports: print settings, patient
        /// fields, test date (the action's date), comment, user, date and signature.
        /// </summary>
        internal void FillPage(Window page, BusinessSystemExternalControlsLibrary.Patient patient, string userName, Privevex.Noah.BusinessAPI.Action action, string comment)
        {
            PrintUserConfiguration userConfiguration = _userSignature.GetUserConfiguration();
            foreach (PatientPrintTag pfct in userConfiguration._patientFieldsToPrint)
            {
                SetContent(page, pfct._fieldControlName, GetPatientPropertyValueFromPatientObjectMemberName(pfct._patientMemberName, patient));
            }
            FillHeader(page, userConfiguration, patient);
            // An unset creation date leaves the test date empty, while lblDate below shows the
            // full date and time.
            SetContent(page, "lblTestDate", TestForEmptyDate(action.CreationDate));
            // The comment box is cast without a check, so a page given a comment must have a
            // RichTextBox named lblReportComments. CR and LF are removed so the comment prints as
            // one line.
            if (!string.IsNullOrEmpty(comment))
            {
                ((RichTextBox)page.FindName("lblReportComments")).AppendText(comment.Replace("\r", string.Empty).Replace("\n", string.Empty));
            }
            SetContent(page, "lblUserName", userName);
            // The signature image set next is also cast unchecked, so every page passed in must
            // define an Image named signature.
            SetContent(page, "lblDate", action.CreationDate.ToString());
            ((Image)page.FindName("signature")).Source = Global.GetUserSignature(action.CreatorID);
        }

        /// <summary>
        /// The parts of a report page that come from the print settings: headlines, logo, the
        /// patient's name with its caption, and the captions of the patient fields (label lblN
        /// beside field ConN).
        /// </summary>
        internal static void FillHeader(FrameworkElement page, PrintUserConfiguration cfg, BusinessSystemExternalControlsLibrary.Patient patient)
        {
            // SetContent skips any name the page lacks, so one header routine serves pages with
            // different layouts.
            SetContent(page, "lblHeadline1", cfg._headLine1);
            SetContent(page, "lblHeadline2", cfg._headLine2);
            SetContent(page, "lblPatientName", cfg._patientNameLabel);
            SetContent(page, "ConPatientName", cfg.GetPatientName(patient));
            foreach (PatientPrintTag pfct in cfg._patientFieldsToPrint)
            {
                // Writes each configured field's caption; the field's value goes into
                // _fieldControlName, which the caller fills.
                SetContent(page, pfct._labelControlName, pfct._labelText);
            }
            Image logo = page.FindName("logoImg") as Image;
            if (logo != null)
            {
                // The as cast leaves the logo empty when _userLogo is not an ImageSource.
                logo.Source = cfg._userLogo as System.Windows.Media.ImageSource;
            }
        }

        static void SetContent(FrameworkElement page, string name, string text)
        {
            // A missing name, or a control that is not a Label, is ignored; null text becomes
            // empty.
            Label label = page.FindName(name) as Label;
            if (label != null)
            {
                label.Content = text ?? string.Empty;
            }
        }

        /// <summary>
        /// Lays the page out on the printable area of the chosen printer and prints it.
        /// </summary>
        internal static void PrintPage(FrameworkElement page, PrintDialog printDlg, string description)
        {
            // A window that was never shown has had no layout pass, so the page is measured and
            // arranged to the printable area first. UpdateLayout completes that pass before
            // PrintVisual renders it; without these steps the page would be printed without a
            // layout pass.
            Size size = new Size(printDlg.PrintableAreaWidth, printDlg.PrintableAreaHeight);
            page.Measure(size);
            page.Arrange(new Rect(size));
            page.UpdateLayout();
            printDlg.PrintVisual(page, description);
        }
        #endregion Helpers
    }
}
