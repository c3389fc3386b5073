using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using PRIVEVEX.Noah.CommonUtil;
using Action = NoahDataObjects.Action;

namespace NoahSystemCS
{
    /// <summary>
    /// The jobs the applications start and poll (the advanced search, the web export), the advanced
    /// search itself and the web integration of the database plug-in.
    /// </summary>
    public partial class NoahSystemCommandHandler
    {
        /// <summary>
        /// A job runs on a thread of its own; Percent is 100 once it has ended.
        /// </summary>
        private class Job
        {
            internal volatile int Percent;
            internal object Result;
            internal Exception Fault;
            internal Thread Thread;
        }

        /// <summary>
        /// Shared by every handler: a job outlives the command that started it.
        /// </summary>
        private static readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();

        private static string StartJob(Func<Job, object> work)
        {
            Job job = new Job();
            job.Thread = new Thread(() =>
            {
                try
                {
                    job.Result = work(job);
                }
                catch (Exception e)
                {
                    log.Error("NoahSystemCommandHandler: a job failed", e);
                    job.Fault = e;
                }
                job.Percent = 100;
            }) { IsBackground = true, Name = "NoahSystemCS job" };
            string id = Guid.NewGuid().ToString();
            lock (jobs)
                jobs[id] = job;
            job.Thread.Start();
            return id;
        }

        private static int JobPercent(string id)
        {
            lock (jobs)
                return jobs[id].Percent;
        }

        /// <summary>
        /// The job's result, when it has ended; its fault is thrown to the caller. The job is then forgotten.
        /// </summary>
        private static object FinishJob(string id)
        {
            Job job;
            lock (jobs)
            {
                job = jobs[id];
                jobs.Remove(id);
            }
            job.Thread.Join();
            if (job.Fault != null)
                ExceptionDispatchInfo.Capture(job.Fault).Throw();
            return job.Result;
        }

        private INoah4WebIntegration Web
        {
            get
            {
                INoah4WebIntegration web = db as INoah4WebIntegration;
                if (web == null)
                    throw new NotSupportedException("The database plug-in has no web integration (INoah4WebIntegration)");
                return web;
            }
        }

        #region Advanced search
        /// <summary>
        /// The IDs of the patients that meet every criterion given, over the database plug-in: the name
        /// (its words as the patient search takes them), first, middle and last name (their start), age,
        /// birth date (from BirthDate to EndDate), gender, active; the session actions (of the type, any
        /// or, with AcceptMatchesInGivenDateRangeOnly, the last one between MinDate and MaxDate); fitting
        /// dates (the fitting actions); the user of any action or of the patient; the categories (all
        /// or any). What the database keeps no data for (address, physician, hearing loss, device data,
        /// journals) fails the search.
        /// </summary>
        private List<int> AdvancedSearch(object data, Job job)
        {
            AdvancedSearchData asd = (AdvancedSearchData)data;
            AdvancedSearchData.InternPersonalData personal = asd.PersonalData;
            AdvancedSearchData.InternSessionsData sessions = asd.SessionsData;
            AdvancedSearchData.InternDevicesData devices = asd.Devices;
            AdvancedSearchData.InternAddressData address = asd.AddressData;
            AdvancedSearchData.InternJournalData journal = asd.JournalData;
            LastActionType? type = sessions?.LastActionType;
            string[] unknown =
            {
                address != null && new[] { address.Address, address.Address1, address.Address2, address.Address3, address.City, address.Province, address.Zip, address.Country }.Any(v => !string.IsNullOrEmpty(v)) ? "address" : null,
                !string.IsNullOrEmpty(personal?.Physician) ? "physician" : null,
                asd.HearingLossData != null && ((asd.HearingLossData.AC != null && asd.HearingLossData.AC.Count > 0) || (asd.HearingLossData.BC != null && asd.HearingLossData.BC.Count > 0)) ? "hearing loss" : null,
                devices != null && (!string.IsNullOrEmpty(devices.SerialNumber) || !string.IsNullOrEmpty(devices.AidName) || devices.Manufacturer.HasValue) ? "device data" : null,
                journal != null && (!string.IsNullOrEmpty(journal.Subject) || !string.IsNullOrEmpty(journal.Content) || journal.StartDate.HasValue || journal.EndDate.HasValue) ? "journal" : null,
                type == LastActionType.JournalEntry ? "journal entries" : null
            };
            if (unknown.Any(u => u != null))
                throw new NotSupportedException("The advanced search cannot search by " + string.Join(", ", unknown.Where(u => u != null)));

            // The data types: audiogram 1, instrument selection 129/130 and fitting 131/132 (left/right).
            int[] fittings = { 131, 132 };
            int[] types = type == LastActionType.Audiogram ? new[] { 1 } : type == LastActionType.HASelection ? new[] { 129, 130 } : type == LastActionType.HAFitting ? fittings : null;
            DateTime? minDate = sessions?.MinDate, maxDate = sessions?.MaxDate, minFitting = devices?.MinFittingDate, maxFitting = devices?.MaxFittingDate;
            bool bySessions = type.HasValue || minDate.HasValue || maxDate.HasValue;
            bool lastOnly = sessions != null && sessions.AcceptMatchesInGivenDateRangeOnly;
            bool byFitting = minFitting.HasValue || maxFitting.HasValue;
            int? actionUser = UserID(asd.OtherData?.UserNameForAnyAction);
            int? patientUser = UserID(asd.OtherData?.UserNameForClient);
            List<string> names = asd.OtherData?.Categories ?? new List<string>();
            bool allCategories = asd.OtherData != null && asd.OtherData.CategoryOperator == AdvancedSearchData.CategoryOperator.And;
            Noah4Category[] categories = names.Count == 0 ? new Noah4Category[0] : GetCategories();
            int[] categoryIDs = names.Select(n => categories.Where(c => c.Name == n).Select(c => c.id).DefaultIfEmpty(-1).First()).ToArray();
            string first = personal?.FirstName, middle = personal?.MiddleName, last = personal?.LastName;
            int? minAge = personal?.MinAge, maxAge = personal?.MaxAge, gender = personal?.Gender;
            DateTime? bornFrom = personal?.BirthDate, bornTo = personal?.EndDate ?? bornFrom;
            bool? active = personal?.ActivePatient;

            Patient[] candidates = AllPatients(string.IsNullOrWhiteSpace(personal?.Name) ? null : personal.Name);
            List<int> found = new List<int>();
            for (int i = 0; i < candidates.Length; i++)
            {
                job.Percent = i * 100 / candidates.Length;
                Patient p = candidates[i];
                DateTime? birth = p.birthday != null && p.birthday.Type == DateTimeStamp.dtposType.Exact ? p.birthday.Date : null;
                int? age = birth.HasValue ? DateTime.Today.Year - birth.Value.Year - (birth.Value.Date > DateTime.Today.AddYears(birth.Value.Year - DateTime.Today.Year) ? 1 : 0) : (int?)null;
                if (!Begins(p.firstName, first) || !Begins(p.midInit, middle) || !Begins(p.lastName, last)
                    || (minAge.HasValue && !(age >= minAge)) || (maxAge.HasValue && !(age <= maxAge))
                    || (bornFrom.HasValue && !(birth.HasValue && In(birth.Value, bornFrom, bornTo)))
                    || (gender.HasValue && p.sex != gender) || (active.HasValue && (p.Active == 0) != active)
                    || (patientUser.HasValue && p.userID != patientUser))
                    continue;
                if (names.Count > 0)
                {
                    int[] mine = PatientCategories(p.patientID);
                    if (allCategories ? !categoryIDs.All(mine.Contains) : !categoryIDs.Any(mine.Contains))
                        continue;
                }
                if (bySessions || byFitting || actionUser.HasValue)
                {
                    Action[] actions = db.GetActions(p.patientID, new ActionFilter(), callContext) ?? new Action[0];
                    IEnumerable<Action> ofType = actions.Where(a => types == null || types.Contains(a.opcode));
                    if (lastOnly)
                        ofType = ofType.OrderByDescending(a => a.actionDate).Take(1);
                    if ((bySessions && !ofType.Any(a => In(a.actionDate, minDate, maxDate)))
                        || (byFitting && !actions.Any(a => fittings.Contains(a.opcode) && In(a.actionDate, minFitting, maxFitting)))
                        || (actionUser.HasValue && !actions.Any(a => a.userId == actionUser)))
                        continue;
                }
                found.Add(p.patientID);
            }
            return found;
        }

        /// <summary>
        /// The ID of the user of the login name; null for no name, 0 for an unknown one.
        /// </summary>
        private int? UserID(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return null;
            Noah4User user = Users.GetUsers().FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
            return user == null ? 0 : user.ID;
        }

        private static bool Begins(string value, string start)
        {
            return string.IsNullOrEmpty(start) || (value != null && value.StartsWith(start, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// The day lies between the days given (either open).
        /// </summary>
        private static bool In(DateTime date, DateTime? from, DateTime? to)
        {
            return (!from.HasValue || date.Date >= from.Value.Date) && (!to.HasValue || date.Date <= to.Value.Date);
        }
        #endregion
    }
}
