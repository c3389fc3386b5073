using System;
using System.Linq;
using Audiogram200;
using BusinessSystemPrintLibrary;
using Privevex.Noah.InternalComponents;
using Xunit;
using Action = Privevex.Noah.BusinessAPI.Action;
using Patient = BusinessSystemExternalControlsLibrary.Patient;

namespace BusinessSystemPrintLibrary.Tests
{
    /// <summary>
    /// The non-WPF logic of the report pages: the print settings turned into the page's fields and
    /// captions for a patient, and the audiogram an action holds.
    /// </summary>
    public class PrintModelTests
    {
        static PrintConfigurationComboBoxSelection Field(PatientMemberName member, string label)
        {
            return new PrintConfigurationComboBoxSelection(member, member.ToString(), label);
        }

        [Fact]
        public void PrintSettingsAndPatientGiveThePageFields()
        {
            PatientMemberName[] members = { PatientMemberName.Address1, PatientMemberName.PostalCode, PatientMemberName.BirthDate, PatientMemberName.Gender,
                PatientMemberName.CreateDate, PatientMemberName.PatientNo, PatientMemberName.Email, PatientMemberName.Physician, PatientMemberName.Referral };
            PrintUserConfiguration cfg = new PrintUserConfiguration("Clinic", null, null, "Patient", PatientNameFormat.Formats[1], members.Select(m => Field(m, m + ":")).ToArray());
            Patient patient = new Patient { FirstName = "Ann", MiddleName = "M", LastName = "Lee", Address1 = "1 Main St", ZipCode = "4711", Gender = 2,
                CreateDate = new DateTime(2001, 2, 3), PatientNo = "P-9", EMail = "ann@example.org", Physician = "Dr. No", Referral = "Self" };

            // Eight places on the page (lbl1/Con1 .. lbl8/Con8); the ninth field is not printed.
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "Con" + i), cfg._patientFieldsToPrint.Select(t => t._fieldControlName));
            Assert.Equal("lbl2", cfg._patientFieldsToPrint[1]._labelControlName);
            Assert.Equal("PostalCode:", cfg._patientFieldsToPrint[1]._labelText);
            Assert.Equal(new[] { "1 Main St", "4711", "", "Female", new DateTime(2001, 2, 3).ToShortDateString(), "P-9", "ann@example.org", "Dr. No" },
                cfg._patientFieldsToPrint.Select(t => PrintCfgManager.GetPatientPropertyValueFromPatientObjectMemberName(t._patientMemberName, patient)));
            Assert.Equal("Ann M Lee", cfg.GetPatientName(patient));
            Assert.Equal("", PrintCfgManager.GetPatientPropertyValueFromPatientObjectMemberName(PatientMemberName.None, patient));
        }

        [Fact]
        public void AudiogramReportsReadFormat200ActionsOnly()
        {
            TAudioSession200 session = new TAudioSession200();
            session.ToneTHRAudiogram[0].Curve[0].Intensity1 = 35;
            byte[] blob = ParseAudiogramActionData200.EncodeData(session);
            Action action = new Action { PublicData = blob };
            action.DataType.Code = 1;
            action.DataType.Format = 200;

            Assert.Equal(35, PrintCfgManager.GetAudiogramSession(action).ToneTHRAudiogram[0].Curve[0].Intensity1);
            action.DataType.Format = 500;
            Assert.Null(PrintCfgManager.GetAudiogramSession(action));
        }
    }
}
