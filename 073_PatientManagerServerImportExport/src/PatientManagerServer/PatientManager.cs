/*
 * Stores and fetches patients through one command channel. Each read or write is packed into a
 * Noah4SystemCommand and passed to DatabaseCommandHandler, which hands it to the BusinessAPI and
 * returns whatever reply the API leaves in the same slot. Init must run first: it stores the API
 * handle and the user-name map, and reads database properties that may replace the page size used
 * for ID-list queries and by PatientList. Replies shaped as Noah4Patient are copied field by field
 * into the client Patient type, with the creator name looked up in the cached map; outgoing
 * patients are copied the other way. Saves and deletes also write a HIPAA activity record when the
 * API has that logging on, and plain-text comments come back wrapped in SimpleTextComment.
 */
#region Using Directives

using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.BusinessAPI;
using log4net;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using Patient = BusinessSystemExternalControlsLibrary.Patient;

#endregion


namespace PatientManagerServer
{
    /// <summary>
    /// Keeps no patient data of its own. Its state is the API handle, the cached user names and the
    /// page size, all set up by Init. Most public calls made before Init fail inside
    /// DatabaseCommandHandler with an ApplicationException.
    /// </summary>
    public class PatientManager
    {
        /// <summary>
        /// Every database command goes through this handle; it stays null until Init assigns it.
        /// </summary>
        private BusinessAPI _businessAPI;

        /// <summary>
        /// Reply to the GetDatabaseProperties command. It is null if that reply was not a
        /// string-keyed dictionary or if the request threw. Only its PatientsPageSize entry is read
        /// here.
        /// </summary>
        private Dictionary<string, object> _databaseprops;

        // Cashed to avoid being erased on each command call

        /// <summary>
        /// The user ID and the corresponding user name.
        /// </summary>
        private Dictionary<int, string> _users;

        /// <summary>
        /// Used as the chunk size for ID-list queries in GetPatientBySearchField and as the page
        /// size handed to PatientList. It is 100 unless GetDatabaseProperties finds a
        /// PatientsPageSize entry. Any value of 0 or below makes each ID-list query cover all IDs
        /// in one step.
        /// </summary>
        public int PatientListPageSize = 100; // 0 = no paging

        //--------------------------------------------------------------------------
        public void Init(BusinessAPI businessAPI, Dictionary<int, string> users)
        {
            // The map is kept by reference rather than copied, so later changes the caller makes
            // to it show up in CreatedBy lookups.
            _users = users;
            _businessAPI = businessAPI;
            // Must come after _businessAPI is set, because the properties request goes through
            // DatabaseCommandHandler, which throws while the handle is null.
            GetDatabaseProperties();
        }

        /// <summary>
        /// Sends one command and returns the API's reply, which can be a different object from the
        /// command passed in. Each caller converts that reply to the type its command yields, with
        /// a cast or with 'as'.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessAPI != null)
            {
                object returncmd = cmd;
                // HandleNoahDataWrapper takes its argument by ref, so the reply replaces
                // returncmd, and that replacement is what gets returned.
                _businessAPI.HandleNoahDataWrapper(ref returncmd);
                return returncmd;
            }
            // An uninitialised manager therefore shows up as an error rather than as a null reply
            // that callers would read as "nothing found".
            throw new ApplicationException("BusinessAPI object not set in PatientManager");
        }

        private void GetDatabaseProperties()
        {
            try
            {
                // 'as' turns any other reply type into null, which the next check treats the same
                // as having no properties.
                _databaseprops = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetDatabaseProperties }) as Dictionary<string, object>;

                if (_databaseprops != null && _databaseprops.ContainsKey("PatientsPageSize"))
                {
                    // The unboxing cast needs the stored value to be a boxed int. Any other type
                    // throws InvalidCastException, which the catch below logs, and the page size
                    // keeps its current value.
                    PatientListPageSize = (int) _databaseprops["PatientsPageSize"];
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged as warnings, so Init still completes and the
                // manager works with its current page size.
                LogManager.GetLogger(typeof(PatientManager))
                       .Warn(ex);
            }
        }

        /// <summary>
        /// Callback used by the bulk loads: current is the number of patients gathered so far, and
        /// total is the count the server reported before fetching began.
        /// </summary>
        public delegate void Progress(int current, int total);

        public bool isAutomaticNumbering
        {
            get
            {
                // A new command is sent on every read of this property. The reply must be a boxed
                // bool: another type throws InvalidCastException, and a null reply throws
                // NullReferenceException.
                return (bool) DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatientNumbering });
            }
        }

        #region Conversions

        //---------------------------------------------------------------------------------

        private Patient CreateFromNoah4Patient(Noah4Patient p)
        {
            // Copies each field one to one. The exceptions are the renamed pairs Zip/ZipCode,
            // HomePhone/HomeTelephone, WorkPhone/WorkTelephone and MobilePhone/MobileTelephone,
            // and CreatedBy, which is looked up from UserID instead of being copied.
            Patient patient = new Patient();
            patient.ID = p.ID;
            patient.PatientGUID = p.PatientGUID;
            patient.PatientNo = p.PatientNo;
            patient.ActivePatient = p.ActivePatient;
            patient.FirstName = p.FirstName;
            patient.LastName = p.LastName;
            patient.MiddleName = p.MiddleName;
            patient.Gender = p.Gender;
            patient.BirthDate = p.BirthDate;
            patient.Address1 = p.Address1;
            patient.Address2 = p.Address2;
            patient.Address3 = p.Address3;
            patient.CreateDate = p.CreateDate;
            patient.UserID = p.UserID;
            patient.Salutation = p.Salutation;
            patient.ZipCode = p.Zip;
            patient.City = p.City;
            patient.Country = p.Country;
            // A UserID of 0 leaves CreatedBy at its default. Any other ID that is missing from the
            // user map gives null.
            if (p.UserID != 0) 
                patient.CreatedBy = GetUserName(p.UserID);

            patient.Title = p.Title;
            patient.Province = p.Province;
            patient.HomeTelephone = p.HomePhone;
            patient.WorkTelephone = p.WorkPhone;
            patient.SSNumber = p.SSNumber;
            patient.EMail = p.EMail;
            patient.Insurance1 = p.Insurance1;
            patient.Insurance2 = p.Insurance2;
            patient.Referral = p.Referral;
            patient.Physician = p.Physician;
            patient.MobileTelephone = p.MobilePhone;
            patient.Other1 = p.Other1;
            patient.Other2 = p.Other2;
            patient.LastModifiedDate = p.LastModifiedDate;

            return patient;
        }

        /// <summary>
        /// TryGetValue sets returnString to null when the ID is absent, so an unknown user yields
        /// null rather than an exception. _users must be non-null, which requires Init to have run.
        /// </summary>
        private string GetUserName(int p)
        {
            string returnString;
            _users.TryGetValue(p, out returnString);
            return returnString;
        }

       

        /// <summary>
        /// Reverse of CreateFromNoah4Patient, used to build PutPatient requests. Here CreatedBy is
        /// copied straight from the client patient rather than derived from UserID.
        /// </summary>
        private Noah4Patient CreateFromPatient(Patient p)
        {
            Noah4Patient nPatient = new Noah4Patient();
            nPatient.ID = p.ID;
            nPatient.PatientGUID = p.PatientGUID;
            nPatient.PatientNo = p.PatientNo;
            nPatient.ActivePatient = p.ActivePatient;
            nPatient.FirstName = p.FirstName;
            nPatient.LastName = p.LastName;
            nPatient.MiddleName = p.MiddleName;
            nPatient.Gender = p.Gender;
            nPatient.BirthDate = p.BirthDate;
            nPatient.Address1 = p.Address1;
            nPatient.Address2 = p.Address2;
            nPatient.Address3 = p.Address3;
            nPatient.CreateDate = p.CreateDate;
            nPatient.UserID = p.UserID;
            nPatient.Salutation = p.Salutation;
            nPatient.Zip = p.ZipCode;
            nPatient.City = p.City;
            nPatient.Country = p.Country;
            nPatient.CreatedBy = p.CreatedBy;
            nPatient.Title = p.Title;
            nPatient.Province = p.Province;
            nPatient.HomePhone = p.HomeTelephone;
            nPatient.WorkPhone = p.WorkTelephone;
            nPatient.SSNumber = p.SSNumber;
            nPatient.EMail = p.EMail;
            nPatient.Insurance1 = p.Insurance1;
            nPatient.Insurance2 = p.Insurance2;
            nPatient.Referral = p.Referral;
            nPatient.Physician = p.Physician;
            nPatient.MobilePhone = p.MobileTelephone;
            nPatient.Other1 = p.Other1;
            nPatient.Other2 = p.Other2;
            nPatient.LastModifiedDate = p.LastModifiedDate;
            return nPatient;
        }

        /// <summary>
        /// Creates a SortColumn[] from a string.
        /// </summary>
        /// <param name="sortInf">A list with columns and sort directions. For example  "PatientNumber DESC, FirstName ASC" Columns must be separated by "," and DIRECTION must be separated by " "</param>
        /// <returns>An array of SortColumn</returns>
        private SortColumn[] MakeSortColumn(string sortInf)
        {
            // Stays null until an entry is parsed. A null or empty string, or one whose entries
            // all have more than two parts, therefore returns null rather than an empty array.
            List<SortColumn> sortColumns = null;

            if (!string.IsNullOrEmpty(sortInf))
            {
                // Example: "PatientNumber DESC, FirstName ASC" splits into "PatientNumber DESC"
                // and " FirstName ASC". After trimming, these give PatientNumber descending
                // followed by FirstName ascending.
                string[] columns = sortInf.Split(',');
                foreach (string column in columns)
                {
                    // Each column entry has surrounding spaces and commas trimmed, then splits into
                    // name and optional direction; an entry such as "FirstName ASC" gives two
                    // parts, "FirstName" gives one, and anything with more than two parts is
                    // skipped.
                    string[] _columns = column.Trim(" ,".ToCharArray()).Split(' ');
                    // Only the word DESC, in any letter case, marks a column descending. ASC or
                    // any other second word leaves SortDesc false.
                    if (_columns.Length == 2)
                    {
                        // Entries keep their order: the first one sorts first.
                        (sortColumns = sortColumns ?? new List<SortColumn>()).Add(
                                new SortColumn
                                    {
                                        Column = _columns[0],
                                        SortDesc = _columns[1].ToUpper().CompareTo("DESC") == 0 ? true : false
                                    });
                    }
                    else if (_columns.Length == 1)
                    {
                        (sortColumns = sortColumns ?? new List<SortColumn>()).Add(new SortColumn { Column = _columns[0] });
                    }
                }
            }
            return sortColumns == null ? null : sortColumns.ToArray();
        }
        #endregion

        /// <summary>
        /// Convenience overload: runs the list version and returns its contents as an array.
        /// </summary>
        public void GetAllNoah4Patients(out Noah4Patient[] noah4patients, Progress pgs)
        {
            List<Noah4Patient> noah4patientsList;
            GetAllNoah4Patients(out noah4patientsList, pgs);
            noah4patients = noah4patientsList.ToArray();
        }

        public void GetAllNoah4Patients(out List<Noah4Patient> noah4patients, Progress pgs)
        {
            // Pages are fetched 1000 at a time, starting at page 1 rather than 0, independent of
            // PatientListPageSize.
            int pageSize = 1000;
            int page = 1;
            noah4patients = new List<Noah4Patient>();

            // The total is fetched once, before any page, and serves only the progress reports.
            // The unboxing cast needs the reply to be a boxed int.
            var response = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatientsCount, Data = new Noah4GetPatients() });
            int count = (int) response;

            while (true)
            {
                Noah4Patient[] patientsFromDB = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetPatients,
                    Data = new Noah4GetPatients { Page = page++, PageSize = pageSize }
                }) as Noah4Patient[];

                // A reply that is not a Noah4Patient array also ends the loop, keeping whatever
                // was gathered so far.
                if (patientsFromDB == null)
                    break;

                noah4patients.AddRange(patientsFromDB);
                // A short page marks the end. Example with 2500 patients: pages 1 and 2 are full,
                // page 3 brings 500 and stops the loop. With exactly 2000 patients, a third
                // request is made and must come back empty or null for the loop to end.
                if (patientsFromDB.Length < pageSize)
                {
                    break;
                }
                // Progress is reported only after full pages. In the 2500 example the callback
                // sees 1000/2500 and 2000/2500, and the final short page gets no report.
                if (pgs != null)
                {
                    pgs(noah4patients.Count, count);
                }
            }

        }

        /// <summary>
        /// Loads every patient through GetAllNoah4Patients, converts each one to Patient in server
        /// order, and logs the elapsed time at info level. The progress callback is passed through
        /// unchanged.
        /// </summary>
        public void GetPatients(out List<Patient> patients, Progress pgs)
        {
            DateTime dt = DateTime.Now;
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .DebugFormat("GetPatients");
            }

            // The out list starts null and is replaced only once the fetched list is converted.
            patients = null;
            // Server delivers all patients
            List<Noah4Patient> patientsFromDB;
            GetAllNoah4Patients(out patientsFromDB, pgs);

            if (patientsFromDB != null)
            {
                patients = new List<Patient>();
                foreach (Noah4Patient p in patientsFromDB)
                {
                    patients.Add(CreateFromNoah4Patient(p));
                }
            }
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("GetPatients() took {0}", DateTime.Now.Subtract(dt));
            }
        }

        public int GetMaxPatientID()
        {
            return 0;
        }

        /// <summary>
        /// Returns a list of Patients that is sorted in the server.
        /// </summary>
        /// <param name="sortInf">A list of columns and sort directions, separated by ",". In the sorting operation the
        /// first item has highest sort priority,i.e. this column is sorted first, then the seconds one, and so on</param>
        public void GetPatientSorted(int pageSize, int page, string columns, string sortInf,
                                     out List<Patient> patients, bool sortByRecentActionActivity, int userID,
                                     int[] inIDs)
        {
            DateTime dt = DateTime.Now;
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .DebugFormat("PatientManager.GetPatientSorted: pageSize {0}, page {1}, columns {2}, sortInf {3}", pageSize, page, columns, sortInf);

            // Callers get an empty list, not null, when the reply is not a patient array.
            patients = new List<Patient>();
            try
            {
                // A null or empty sortInf sends no sort columns at all.
                SortColumn[] sortColumns = MakeSortColumn(sortInf);
                // columns must not be null, because it is split on commas here. page and pageSize
                // go to the server exactly as given.
                Noah4Patient[] result = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetPatients,
                    Data = new Noah4GetPatients
                    {
                        Page = page,
                        PageSize = pageSize,
                        Columns = columns.Split(','),
                        SortColumns = sortColumns,
                        SortByRecentActionActivity = sortByRecentActionActivity,
                        UserID = userID,
                        InIDs = inIDs
                    }
                }
                    ) as Noah4Patient[];
                if (result != null)
                {
                    patients = new List<Patient>();
                    foreach (Noah4Patient p in result)
                    {
                        patients.Add(CreateFromNoah4Patient(p));
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .ErrorFormat("PatientManager.GetPatientSorted: Exception {0}", e);
                // The exception is logged and rethrown, so callers still see the original failure;
                // the timing log below is then skipped.
                throw;
            }

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .DebugFormat("PatientManager.GetPatientSorted: Used time {0}", DateTime.Now.Subtract(dt));
        }

        public int GetPatientCountBySearchField(string searchColumn, string searchText)
        {
            // Stays 0 when the reply is null. Convert.ToInt32 accepts any boxed number or numeric
            // string.
            int result = 0;
            DateTime timeFrom = DateTime.Now;
            LogManager.GetLogger(typeof(PatientManager))
                      .DebugFormat("public int GetPatientCountBySearchField(string searchColumn {0}, string searchText {1})", searchColumn, searchText);

            try
            {
                // Uses the same count command as GetAllNoah4Patients, but adds a SearchColumn
                // built from the given column and text.
                var response = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetPatientsCount,
                    Data = new Noah4GetPatients
                    {
                        Search = new SearchColumn
                        {
                            Column = searchColumn,
                            SearchString = searchText
                        }
                    }
                });
                if (response != null)
                    result = Convert.ToInt32(response);
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .Error(e);
                throw;
            }
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("GetPatientCountBySearchField() returned {0} and took {1}", result,
                                               DateTime.Now.Subtract(timeFrom));
            return result;
        }

        /// <summary>
        /// Has three request patterns. With a non-empty ID list and recent-activity sorting, it
        /// pages through the server, sending the whole list each time. With a non-empty ID list and
        /// no recent-activity sorting, it splits the IDs into chunks and sends each chunk with the
        /// sort columns. Otherwise it sends a single request. In every case the converted patients
        /// are appended in reply order.
        /// </summary>
        public void GetPatientBySearchField(string visibleColumns, string searchColumn, string searchText,
                                            string sortInf, out List<Patient> patients, bool sortByRecentActionActivity, int sortRecentActionUserID, int[] inIDs)
        {
            DateTime dt = DateTime.Now;
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .DebugFormat("PatientManager.GetPatientBySearchField: " +
                                           "(string visibleColumns {0}, string searchColumn {1}, " +
                                           "string searchText {2}, sortInf {3}, out List<Patient> patients, " +
                                           "bool sortByRecentActionActivity={4}, " +
                                           "int sortRecentActionUserID={5}, int[] inIDs)",
                                       visibleColumns, searchColumn, searchText, sortInf,
                                       sortByRecentActionActivity, sortRecentActionUserID);

            patients = new List<Patient>();
            try
            {
                // A null or empty inIDs skips both chunked paths and goes to the single request at
                // the end.
                if (inIDs != null && inIDs.Length > 0)
                {
                    if (sortByRecentActionActivity)
                    {
                        // The recent-action branch sends the full inIDs array on every call and
                        // relies on the server paging by Page (from 0) and PageSize; with a page
                        // size of 100 and 250 IDs it makes three calls, Page 0, 1 and 2.
                        int p0 = 0;
                        // A page size of 0 or less makes step equal to the ID count, so the loop
                        // below runs once.
                        int step = PatientListPageSize > 0 ? PatientListPageSize : inIDs.Length;
                        int numInIDs = inIDs.Length;
                        // numInIDs only counts how many pages to request. It drops by step on
                        // every pass, however many patients the reply held, and no sort columns
                        // are sent on this path.
                        while (numInIDs > 0)
                        {
                            Noah4Patient[] result = DatabaseCommandHandler(new Noah4SystemCommand
                            {
                                Command = Noah4SystemCommandEnum.GetPatients,
                                Data = new Noah4GetPatients
                                {
                                    Page = p0,
                                    PageSize = step,
                                    Columns = visibleColumns.Split(','),
                                    InIDs = inIDs,
                                    Search = new SearchColumn { Column = searchColumn, SearchString = searchText },
                                    SortByRecentActionActivity = sortByRecentActionActivity,
                                    UserID = sortRecentActionUserID
                                }
                            }
                            ) as Noah4Patient[];
                            if (result != null)
                            {
                                foreach (Noah4Patient p in result)
                                {
                                    patients.Add(CreateFromNoah4Patient(p));
                                }
                            }

                            //next chunk
                            ++p0;
                            numInIDs -= step;
                        }
                    }
                    else
                    {
                        int offset = 0;
                        // Example: with PatientListPageSize 100 and 250 IDs, the loop copies IDs
                        // 0–99, 100–199 and 200–249 into chunks of 100, 100 and 50, and sends
                        // three requests.
                        int chunkPage = PatientListPageSize > 0 ? PatientListPageSize : inIDs.Length;
                        List<int> inList = new List<int>(inIDs);
                        int numIDs = inList.Count;

                        while (numIDs > 0)
                        {
                            // The last chunk is sized to the remaining count, so CopyTo never
                            // reads past the end of inList.
                            int[] chunkInIDs = new int[numIDs > chunkPage ? chunkPage : numIDs];
                            inList.CopyTo(offset, chunkInIDs, 0, chunkInIDs.Length);
                            offset += chunkInIDs.Length;
                            numIDs -= chunkInIDs.Length;

                            // The sort columns are rebuilt and sent with every chunk, and each
                            // reply is appended after the previous one, so the combined list is
                            // grouped by chunk first.
                            var sortColumns = MakeSortColumn(sortInf);
                            // Each chunk goes out with Page 0 and PageSize 0; the chunk size alone
                            // limits how many IDs one request carries.
                            Noah4Patient[] result = DatabaseCommandHandler(new Noah4SystemCommand
                            {
                                Command = Noah4SystemCommandEnum.GetPatients,
                                Data = new Noah4GetPatients
                                {
                                    Page = 0,
                                    PageSize = 0,
                                    Columns = visibleColumns.Split(','),
                                    SortColumns = sortColumns,
                                    InIDs = chunkInIDs,
                                    Search = new SearchColumn { Column = searchColumn, SearchString = searchText },
                                    SortByRecentActionActivity = sortByRecentActionActivity,
                                    UserID = sortRecentActionUserID
                                }
                            }
                                ) as Noah4Patient[];
                            if (result != null)
                            {
                                foreach (Noah4Patient p in result)
                                {
                                    patients.Add(CreateFromNoah4Patient(p));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // inIDs is null or empty here and is forwarded as it is.
                    var sortColumns = MakeSortColumn(sortInf);
                    Noah4Patient[] result = DatabaseCommandHandler(new Noah4SystemCommand
                    {
                        Command = Noah4SystemCommandEnum.GetPatients,
                        Data = new Noah4GetPatients
                        {
                            Page = 0,
                            PageSize = 0,
                            Columns = visibleColumns.Split(','),
                            SortColumns = sortColumns,
                            InIDs = inIDs,
                            Search = new SearchColumn { Column = searchColumn, SearchString = searchText },
                            SortByRecentActionActivity = sortByRecentActionActivity,
                            UserID = sortRecentActionUserID
                        }
                    }
                        ) as Noah4Patient[];
                    if (result != null)
                    {
                        foreach (Noah4Patient p in result)
                        {
                            patients.Add(CreateFromNoah4Patient(p));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged and rethrown, so the caller sees the failure and the timing log below is
                // skipped.
                LogManager.GetLogger(typeof(PatientManager))
                          .Error(e);
                throw;
            }

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("GetPatientBySearchField() took {0} returned {1} patients",
                                               DateTime.Now.Subtract(dt), patients.Count);
        }

        /// <summary>
        /// Hands this manager and the arguments to a new PatientList, except that the pageSize
        /// argument is replaced by PatientListPageSize before use.
        /// </summary>
        public PatientList GetPatientList(int pageSize, string columns, string sortInf, bool bSortByRecentAction, int sortRecentActionUserID)
        {
            // Retreive all patients from the server, this list is not visible to the client!
            pageSize = PatientListPageSize;

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("public PatientList GetPatientList(int pageSize {0}, string columns {1}, string sortInf {2})", pageSize, columns, sortInf);

            return new PatientList(this, pageSize, columns, sortInf, bSortByRecentAction, sortRecentActionUserID);
        }

        public void GetPatient(int patientID, ref Patient patient)
        {
            DateTime dt = DateTime.Now;
            try
            {
                // The patient ID itself is the command data, with no wrapper object.
                Noah4Patient response = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = patientID }) as Noah4Patient;
                // When the reply is not a Noah4Patient, patient keeps whatever the caller passed
                // in. Otherwise it is replaced by a newly converted object.
                if (response != null)
                    patient = CreateFromNoah4Patient(response);
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .ErrorFormat("PatientManagerServer.PatientManager::GetPatient: {0}", e);
                throw;
            }

            // Logged at info level without a level check, and only on success, because the catch
            // rethrows.
            LogManager.GetLogger(typeof(PatientManager))
                      .InfoFormat("GetPatient() took {0}", DateTime.Now.Subtract(dt));
        }

        public void PutPatient(ref Patient patient, string HIPAANotes)
        {
            // An ID of 0 marks a patient that has not been stored yet.
            bool isNew = patient.ID == 0;
            DateTime dt = DateTime.Now;
            LogManager.GetLogger(typeof(PatientManager))
                      .InfoFormat("PatientManager.PutPatient: ID {0}", patient.ID);
            try
            {
                bool createdNew = patient.ID == 0;

                // A patient with an empty GUID gets a new one before saving, and the caller sees
                // it because patient is passed by ref.
                if (patient.PatientGUID == Guid.Empty)
                    patient.PatientGUID = Guid.NewGuid();

                // The hard cast throws if the reply is some other type. A null reply passes the
                // cast and skips the ID update below.
                Noah4Patient response = (Noah4Patient) DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.PutPatient,
                    Data = CreateFromPatient(patient)
                });
                if (response != null)
                {
                    patient.LastModifiedDate = response.LastModifiedDate;
                    // The ID assigned by the server is copied back, so a new patient leaves this
                    // method with its database ID.
                    patient.ID = response.ID;
                    if (string.IsNullOrEmpty(patient.PatientNo))
                    {
                        // A patient with no number gets one made from its ID, padded to seven
                        // digits (ID 42 gives "0000042"). It is then saved a second time so the
                        // number is stored, and the second reply's LastModifiedDate replaces the
                        // first.
                        patient.PatientNo = patient.ID.ToString("D7");

                        response = (Noah4Patient) DatabaseCommandHandler(new Noah4SystemCommand
                        {
                            Command = Noah4SystemCommandEnum.PutPatient,
                            Data = CreateFromPatient(patient)
                        });
                        patient.LastModifiedDate = response.LastModifiedDate;
                    }
                }

                //HIPAA logging
                if (_businessAPI.HIPAALogEnabled)
                {
                    // createdNew was read before the save replaced the ID, so a newly inserted
                    // patient is still logged as created.
                    HIPAPatientActivityInf hipaaActivityInf = createdNew
                                                                  ? HIPAPatientActivityInf.CreatePatient
                                                                  : HIPAPatientActivityInf.EditPatient;
                    _businessAPI.HIPAALogPatientActivity(hipaaActivityInf, patient.FirstName,
                                                         patient.LastName, patient.ID, HIPAANotes, null,
                                                         patient.MiddleName, patient.PatientNo);
                }

                if (LogManager.GetLogger(typeof(PatientManager))
                              .IsDebugEnabled)
                    LogManager.GetLogger(typeof(PatientManager))
                              .Debug("Calling PatientManager.PutPatient succeeded");
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .ErrorFormat("PatientManager.PutPatient: Exception {0}", e);
                throw;
            }

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .DebugFormat("PatientManager.PutPatient: Patient {0}, ID {1}", isNew ? "created" : "updated", patient.ID);
        }

        public void DeletePatient(Patient patient)
        {
            DateTime dt = DateTime.Now;
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("DeletePatient ID={0}", patient.ID);
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .DebugFormat("PatientManager.DeletePatient: PatientNo={0}", patient.PatientNo);
            try
            {
                // Only the patient ID is sent, and the reply is ignored. An exception from the API
                // skips the HIPAA record and reaches the caller.
                DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.DeletePatient,
                    Data = patient.ID
                });

                // The HIPAA record takes the names and number from the passed-in object, so those
                // fields must still be filled in even though only the ID was needed for the
                // delete.
                if (_businessAPI.HIPAALogEnabled)
                {
                    const HIPAPatientActivityInf hipaaActivityInf = HIPAPatientActivityInf.DeletePatient;
                    _businessAPI.HIPAALogPatientActivity(hipaaActivityInf, patient.FirstName,
                                                         patient.LastName, patient.ID, null, null,
                                                         patient.MiddleName, patient.PatientNo);
                }

                if (LogManager.GetLogger(typeof(PatientManager))
                              .IsDebugEnabled)
                    LogManager.GetLogger(typeof(PatientManager))
                              .Debug("Calling PatientManager.DeletePatient succeeded, PatientID:" + patient.ID.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetPatientComments(int patientID, int format, ref object objComments)
        {
            DateTime dt = DateTime.Now;
            // Stays null unless the reply carries a comment and the requested format is Text;
            // other formats never produce an object here.
            objComments = null;

            Noah4PatientComment response = DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetPatientComment,
                Data = new Noah4PatientComment
                {
                    PatientID = patientID,
                    Format = format
                }
            }
                ) as Noah4PatientComment;
            if (response != null && (response.Comment != null && format == (int) ClinicalCommentFormatEnum.Text))
            {
                // The raw bytes are wrapped unchanged; decoding happens only when Comments is
                // read.
                objComments = new SimpleTextComment(response.Comment);
            }
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("GetPatientComments() took {0}", DateTime.Now.Subtract(dt));
        }

        public void PutPatientComments(int patientID, int format, byte[] comments, out int returnID)
        {
            DateTime dt = DateTime.Now;
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .Info("PutPatientComments");

            // returnID is set to -1 and the reply to the put command is not read.
            returnID = -1;
            DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.PutPatientComment,
                Data = new Noah4PatientComment
                {
                    PatientID = patientID,
                    Format = format,
                    Comment = comments
                }
            });

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .Debug("Calling PatientManager.PutPatientComments succeeded");


            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("PutPatientComments() took {0}", DateTime.Now.Subtract(dt));
        }

        public bool CheckDuplicatePatient(string firstName, string lastName, DateTime birthDate)
        {
            // A null reply leaves this false, so "no duplicate" is the result when the server
            // sends nothing back.
            bool returnValue = false;
            DateTime timeFrom = DateTime.Now;

            try
            {
                // Only first name, last name and birth date are sent for the comparison.
                var response = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.CheckDuplicatePatient,
                    Data = new Noah4Patient
                    {
                        FirstName = firstName,
                        LastName = lastName,
                        BirthDate = birthDate
                    }
                });
                // Convert.ToBoolean accepts a boxed bool, a number (nonzero means true) or the
                // strings "True" and "False".
                if (response != null)
                    returnValue = Convert.ToBoolean(response);
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .Error(e);
                throw;
            }
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("CheckDuplicatePatient() returned {0} and took {1}", returnValue,
                                               DateTime.Now.Subtract(timeFrom));
            return returnValue;
        }

        public Noah4PatientData GetPatientData(int patientID, PatientDataTypesEnum dataType)
        {
            int dataTypeInt = (int) dataType;
            DateTime dt = DateTime.Now;
            // The enum travels as its int value. A reply of any other type reaches the caller as
            // null.
            Noah4PatientData returnData = DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetPatientData,
                Data = new Noah4PatientData
                {
                    PatientID = patientID,
                    DataType = dataTypeInt
                }
            }
                ) as Noah4PatientData;
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("GetPatientData() took {0}", DateTime.Now.Subtract(dt));
            return returnData;
        }

        public void PutPatientData(int patientID, PatientDataTypesEnum dataType, byte[] data)
        {
            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .Info("PutPatientData");

            int dataTypeInt = (int) dataType;
            DateTime dt = DateTime.Now;
            // The reply is discarded, so failures show up only as exceptions from the API.
            DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.PutPatientData,
                Data = new Noah4PatientData
                {
                    PatientID = patientID,
                    DataType = dataTypeInt,
                    Data = data
                }
            });

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsDebugEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .Debug("Calling PatientManager.PutPatientData succeeded");

            if (LogManager.GetLogger(typeof(PatientManager))
                          .IsInfoEnabled)
                LogManager.GetLogger(typeof(PatientManager))
                          .InfoFormat("PutPatientData() took {0}", DateTime.Now.Subtract(dt));
        }

        public List<Noah4Action> GetActionsForPatient(int patientID)
        {
            try
            {
                List<Noah4Action> actions = new List<Noah4Action>();

                Noah4PatientActions patientActions = new Noah4PatientActions { PatientID = patientID, DataTypes = null };
                // Unlike the other commands, this reply is expected to be a whole
                // Noah4SystemCommand whose Data holds the actions. Any other reply type, or other
                // Data, yields an empty list.
                Noah4SystemCommand response = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetActionsForPatient, Data = patientActions }) as Noah4SystemCommand;
                if (response != null)
                {
                    Noah4PatientActions result = response.Data as Noah4PatientActions;
                    if (result != null)
                        foreach (Noah4Action n4a in result.Actions)
                        {
                            actions.Add(n4a);
                        }
                }

                return actions;
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PatientManager))
                          .ErrorFormat("PatientManagerServer.PatientManager::GetActionsForPatient: {0}", e);
                throw;
            }
        }
    }

    /// <summary>
    /// Carries comment bytes as stored and turns them into text only when read.
    /// </summary>
    public class SimpleTextComment
    {
        private byte[] _comments;

        public SimpleTextComment(byte[] comments)
        {
            _comments = comments;
        }

        public string Comments
        {
            get
            {
                // Encoding.Unicode reads the bytes as UTF-16 little-endian, and they are decoded
                // again on every get. The only shown caller passes a non-null array.
                return System.Text.Encoding.Unicode.GetString(_comments);
            }
            set
            {
            }
        }
    }
}
