/*
 * Converts between the server data objects (Patient, User, Session, Action, FastView) and the
 * mobile model classes, field by field. The outgoing patient conversion runs each demographic
 * field through a permission list: a null list lets every field through, and otherwise a field is
 * copied only if it is listed as readable. Dates travel as invariant UTC strings that
 * MobileUtility builds and parses, so each Action and FastView pair of methods converts in both
 * directions. Child lists of sessions and fast views start empty in both directions. The class
 * keeps no state, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using NoahDataObjects;
using NoahServerPublic.Model;
using NoahServerPublic;

namespace NoahServerCore.Mobile
{
    static class DataContractSupport
    {
        /// <summary>
        /// Decides whether a demographic field may be sent. A null list means no restriction, so
        /// every field passes. Otherwise the first entry whose PropertyName matches exactly
        /// decides, and a field is readable only when PropertyReadable is SHARING_PERMITTED; the
        /// match is ordinal and case-sensitive. A name that is not in the list is hidden. Example:
        /// a list that holds only FirstName as permitted lets FirstName through and blanks
        /// LastName.
        /// </summary>
        private static bool IsFieldInList(List<PatientDemographicFielsPermission> fields, string fieldname)
        {
            if (fields == null) return true;
            foreach (PatientDemographicFielsPermission field in fields)
            {
                // Only the first matching entry counts, so a later entry with the same name is
                // never looked at.
                if (field.PropertyName == fieldname)
                {
                    return field.PropertyReadable == SharingPermissionState.SHARING_PERMITTED;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns value when IsFieldInList allows the field, otherwise default(T), which is null
        /// for strings and other reference types. The caller evaluates the value argument before
        /// this call, so any conversion inside it runs even for a hidden field.
        /// </summary>
        private static T ValueIfPermitted<T>(List<PatientDemographicFielsPermission> fields, string fieldname, T value)
        {
            return IsFieldInList(fields, fieldname) ? value : default(T);
        }
        /// <summary>
        /// Each string passed to ValueIfPermitted is the key that must match PropertyName in the
        /// permission list. A string that does not match makes that field come out as its default
        /// even when the list permits the real field.
        /// </summary>
        internal static NoahPatientModel CreateFromNoah4Patient(Patient p, List<PatientDemographicFielsPermission> fields)
        {
            // DateOfBirth is formatted as a UTC string and passed through HandleEmptyValue before
            // the permission check decides whether to keep it.
            NoahPatientModel model = new NoahPatientModel
            {
                Aka = ValueIfPermitted(fields, "Aka", p.Aka),
                Allergies = ValueIfPermitted(fields, "Allergies", p.Allergies),
                DateOfBirth = ValueIfPermitted(fields, "DateOfBirth", MobileUtility.HandleEmptyValue(MobileUtility.NoahMobileDateTime2String(p.DateOfBirth))),
                DeceasedDateTime = ValueIfPermitted(fields, "DeceasedDateTime", p.DeceasedDateTime),
                Diagnosis = ValueIfPermitted(fields, "Diagnosis", p.Diagnosis),
                DiagnosisCode = ValueIfPermitted(fields, "DiagnosisCode", p.DiagnosisCode),
                FirstName = ValueIfPermitted(fields, "FirstName", p.FirstName),
                LastName = ValueIfPermitted(fields, "LastName", p.LastName),
                MiddleInitial = ValueIfPermitted(fields, "MiddleInitial", p.MiddleInitial),
                MotherMaidenName = ValueIfPermitted(fields, "MotherMaidenName", p.MotherMaidenName),
                NickName = ValueIfPermitted(fields, "NickName", p.NickName),
                Religion = ValueIfPermitted(fields, "Religion", p.Religion),
                Salutation = ValueIfPermitted(fields, "Salutation", p.Salutation),
                Sex = ValueIfPermitted(fields, "Sex", p.Sex),
                SocialSecurityNumber = ValueIfPermitted(fields, "SocialSecurityNumber", p.SocialSecurityNumber),
                Suffix = ValueIfPermitted(fields, "Suffix", p.Suffix),
                OtherPhoneNumber = ValueIfPermitted(fields, "OtherPhoneNumber", p.OtherPhoneNumber)
            };
            // Locations are copied without any permission check, and only RoomNumber is carried
            // over. p.Locations must be non-null, and model.PatientLocation must already exist
            // because entries are added to it.
            foreach (Location loc in p.Locations)
            {
                NoahPatientLocationModel plm = new NoahPatientLocationModel
                {
                    RoomNumber = loc.RoomNumber

                };
                model.PatientLocation.Add(plm);
            }
            return model;
        }
        /// <summary>
        /// Builds a server Patient from a mobile model for an update. Every demographic field is
        /// copied as sent, with no permission filtering. ID comes from updatesrc, so the result
        /// points at the existing record, and updatesrc must be non-null.
        /// </summary>
        internal static Patient CreateFromNoahPatientModel(NoahPatientModel p, Patient updatesrc, List<PatientDemographicFielsPermission> fields)
        {
            // DateOfBirth is parsed with NoahMobileParse2DateTime, so a missing or unparsable
            // string becomes the current local time instead of an error.
            Patient pt = new Patient
            {
                Aka = p.Aka,
                Allergies = p.Allergies,
                DateOfBirth = MobileUtility.NoahMobileParse2DateTime(p.DateOfBirth),
                DeceasedDateTime = p.DeceasedDateTime,
                Diagnosis = p.Diagnosis,
                DiagnosisCode = p.DiagnosisCode,
                FirstName = p.FirstName,
                LastName = p.LastName,
                MiddleInitial = p.MiddleInitial,
                MotherMaidenName = p.MotherMaidenName,
                NickName = p.NickName,
                Religion = p.Religion,
                Salutation = p.Salutation,
                Sex = p.Sex,
                SocialSecurityNumber = p.SocialSecurityNumber,
                Suffix = p.Suffix,
                OtherPhoneNumber = p.OtherPhoneNumber,
                ID = updatesrc.ID

            };
            return pt;
        }
        /// <summary>
        /// Copies the user fields one to one, including Password as it is held on the server
        /// object. Privilege is narrowed to short by an explicit cast.
        /// </summary>
        internal static NoahUserModel CreateFromNoah4User(User src)
        {
            return new NoahUserModel
            {
                LoginName = src.LoginName,
                FirstName = src.FirstName,
                LastName = src.LastName,
                ID = src.ID,
                Password = src.Password,
                Privilege = (short)src.Privilege
            };
        }
        /// <summary>
        /// Copies the session flags and identifiers unchanged. Dates are assigned directly here
        /// rather than turned into strings as in the Action and FastView conversions.
        /// SubscribedSites starts as an empty list.
        /// </summary>
        internal static NoahSessionModel CreateFromNoah4Session(Session src)
        {
            NoahSessionModel model = new NoahSessionModel
            {
                BroadcastDisabled = src.BroadcastDisabled,
                BroadcastEmails = src.BroadcastEmails,
                Correct = src.Correct,
                CustomCode = src.CustomCode,
                DatafreezeDate = src.DatafreezeDate,
                DatafreezeState = src.DatafreezeState,
                GroupString = src.GroupString,
                Important = src.Important,
                IsExisting = src.IsExisting,
                IsMaster = src.IsMaster,
                KeepUntil = src.KeepUntil,
                MaintenanceMode = src.MaintenanceMode,
                NeedsReview = src.NeedsReview,
                OriginatorEMailAddress = src.OriginatorEMailAddress,
                PatientId = src.PatientId,
                ReadOnly = src.ReadOnly,
                RegisterDate = src.RegisterDate,
                ReportState = src.ReportState,
                TemporaryPatientId = src.TemporaryPatientId,
                TrainingMode = src.TrainingMode,
                SubscribedSites = new List<NoahActiveBedModel>()
            };
            return model;
        }
        /// <summary>
        /// ByWho comes from the pim argument, not from src. ReadOn and RegisterDate become
        /// invariant UTC strings with millisecond precision.
        /// </summary>
        internal static NoahActionModel CreateFromNoah4Action(NoahDataObjects.Action src, PatientIdentifierModel pim)
        {
            return new NoahActionModel
            {
                ByWho = pim,
                Category = src.Category,
                FurtherInfo = src.FurtherInfo,
                GroupString = src.GroupString,
                ID = src.ID,
                OnWho = src.OnWho,
                PerformedBy = src.PerformedBy,
                ProvidedBy = src.ProvidedBy,
                ReadOn = MobileUtility.NoahMobileDateTime2String(src.ReadOn),
                RegisterDate = MobileUtility.NoahMobileDateTime2String(src.RegisterDate),
                RequestedBy = src.RequestedBy,
                State = src.State,
                TemporaryPatientId = src.TemporaryPatientId,
                TriggeredBy = null //filled by calling method
            };
        }
        /// <summary>
        /// Copies the FastView settings field by field, and RegisterDate becomes a UTC string.
        /// FastViewItems and FastViewTimeLines start empty, so the items and timelines of src are
        /// not carried over.
        /// </summary>
        internal static NoahFastViewModel CreateFromNoah4FastView(FastView src)
        {
            NoahFastViewModel model = new NoahFastViewModel
            {
                Comment = src.Comment,
                CurrentTimeLineID = src.CurrentTimeLineID,
                CustomCode = src.CustomCode,
                ID = src.ID,
                ImportImages = src.ImportImages,
                ImportLabs = src.ImportLabs,
                ImportMedications = src.ImportMedications,
                ImportObservations = src.ImportObservations,
                ImportPathologies = src.ImportPathologies,
                ImportReports = src.ImportReports,
                IncludeProcedure = src.IncludeProcedure,
                IsWellnessRelevant = src.IsWellnessRelevant,
                Name = src.Name,
                Prefix = src.Prefix,
                RegisterDate = MobileUtility.NoahMobileDateTime2String(src.RegisterDate),
                ShowAllergies = src.ShowAllergies,
                ShowDiagnosis = src.ShowDiagnosis,
                ShowObservations = src.ShowObservations,
                ShowPatientBar = src.ShowPatientBar,
                ShowReports = src.ShowReports,
                StartDateOffset = src.StartDateOffset,
                StartTimeInHours = src.StartTimeInHours,
                Suffix = src.Suffix,
                TemporaryPatientId = src.TemporaryPatientId,
                TimeLineDuration = src.TimeLineDuration,
                ViewGenerationTime = src.ViewGenerationTime,
                ViewModified = src.ViewModified,
                ViewType = src.ViewType,
                WellnessRelevantDetails = src.WellnessRelevantDetails,
                FastViewItems = new List<NoahFastViewItemModel>(),
                FastViewTimeLines = new List<string>()
            };
            return model;
        }
        /// <summary>
        /// Reverse of CreateFromNoah4Action. TriggeredBy is taken from ByWho.TemporaryPatientId, so
        /// ByWho must be non-null. DateTime.Parse turns the trailing Z back into local time, so a
        /// date sent out and parsed back returns as local time cut to milliseconds. An unparsable
        /// date becomes the current time.
        /// </summary>
        internal static NoahDataObjects.Action CreateFromNoahActionModel(NoahActionModel src)
        {
            return new NoahDataObjects.Action
            {
                Category = src.Category,
                FurtherInfo = src.FurtherInfo,
                GroupString = src.GroupString,
                ID = src.ID,
                OnWho = src.OnWho,
                PerformedBy = src.PerformedBy,
                ProvidedBy = src.ProvidedBy,
                ReadOn = MobileUtility.NoahMobileParse2DateTime(src.ReadOn),
                RegisterDate = MobileUtility.NoahMobileParse2DateTime(src.RegisterDate),
                RequestedBy = src.RequestedBy,
                State = src.State,
                TemporaryPatientId = src.TemporaryPatientId,
                TriggeredBy = src.ByWho.TemporaryPatientId
            };
        }
        /// <summary>
        /// Reverse of CreateFromNoah4FastView, with the same date handling. FastViewItems and
        /// TimeLines again start empty instead of being copied from src.
        /// </summary>
        internal static NoahDataObjects.FastView CreateFromNoahFastViewModel(NoahFastViewModel src)
        {
            FastView fastView = new FastView
            {
                Comment = src.Comment,
                CurrentTimeLineID = src.CurrentTimeLineID,
                CustomCode = src.CustomCode,
                ID = src.ID,
                ImportImages = src.ImportImages,
                ImportLabs = src.ImportLabs,
                ImportMedications = src.ImportMedications,
                ImportObservations = src.ImportObservations,
                ImportPathologies = src.ImportPathologies,
                ImportReports = src.ImportReports,
                IncludeProcedure = src.IncludeProcedure,
                IsWellnessRelevant = src.IsWellnessRelevant,
                Name = src.Name,
                Prefix = src.Prefix,
                RegisterDate = MobileUtility.NoahMobileParse2DateTime(src.RegisterDate),
                ShowAllergies = src.ShowAllergies,
                ShowDiagnosis = src.ShowDiagnosis,
                ShowObservations = src.ShowObservations,
                ShowPatientBar = src.ShowPatientBar,
                ShowReports = src.ShowReports,
                StartDateOffset = src.StartDateOffset,
                StartTimeInHours = src.StartTimeInHours,
                Suffix = src.Suffix,
                TemporaryPatientId = src.TemporaryPatientId,
                TimeLineDuration = src.TimeLineDuration,
                ViewGenerationTime = src.ViewGenerationTime,
                ViewModified = src.ViewModified,
                ViewType = src.ViewType,
                WellnessRelevantDetails = src.WellnessRelevantDetails,
                FastViewItems = new List<FastViewItem>(),
                TimeLines = new List<string>()
            };
            return fastView;
        }
    }
}
