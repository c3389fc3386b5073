using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using log4net;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS.DataDefinitions;
using NoahSystemCS_SharedLib;
using Action = NoahDataObjects.Action;

namespace NoahSystemCS
{
    /// <summary>
    /// Answers the Noah4SystemCommands that applications send through
    /// INoahClient.HandleNoahDataWrapper and the server core hands on: over the database plug-in's
    /// facade (INoah4Database; its users through INoah4UserDatabase) and the configuration database
    /// (INoah4CfgDatabase). The answer replaces the command object, except for GetActionsForPatient,
    /// whose callers read the command back with its Data filled. A command not answered here is
    /// replaced by DatabaseNotification.DataObjectUnknown, as a database layer answers an object it
    /// does not handle. A deleted patient and a configuration write are announced through notify
    /// unless SkipSendEvent is set; SendNotificationToAll hands its notification on in any case.
    /// Data and answer of each command:
    /// users: ValidateUser Noah4ValidateUser, Noah4ValidateUserReply; GetUsers none, Noah4User[];
    /// GetUser user ID, Noah4User (null: none); PutUser Noah4User (ID 0 adds, a null Password, Image,
    /// PhoneNumber, Notes, ImportedInitials or ImportedUserName keeps the stored one), the user's ID; GetUserIdFromUserInitials initials, user ID (0: none);
    /// GetRoles / GetDefaultRoles none, Noah4UserRole[]; GetRole RoleID, Noah4UserRole;
    /// GetRoleFromUserID user ID, Noah4UserRole; PutRole Noah4UserRole[]; GetLoginSystemInf none,
    /// Noah4LoginSystemInf; SetLoginSystemInf Noah4LoginSystemInf; GetSingleSignOnID
    /// Noah4ManageSingleSignOnID, string[]; ManageSingleSignOnID Noah4ManageSingleSignOnID (the keys
    /// replace the stored ones, DeleteID removes them).
    /// patients (the Noah4Patient fields the facade's Patient lacks are kept in his scope, property
    /// "Patient"): GetPatient patient ID or GUID, Noah4Patient; PutPatient Noah4Patient, Noah4Patient
    /// as stored; DeletePatient patient ID; GetPatients Noah4GetPatients, Noah4Patient[];
    /// GetPatientsCount Noah4GetPatients, int; GetPatientIdsByPatientFirstLastName { first, last },
    /// int[]; GetNoah4PatientsToResolve PatientResolveData, List&lt;Noah4Patient&gt; (of the names);
    /// GetPatientNumbering none, bool (automatic numbering); PutPatientNumbering bool;
    /// CheckUniquepatientNo patient number, the ID of the patient holding it (0: none);
    /// GetPatientIdByBackEndSystemPatientId back-end system patient ID, the same;
    /// UpdatePatientIdBackEndSystemPatientId Noah4UpdatePatientIdBackEndSystemPatientId;
    /// MergeDuplicatePatients MergeDuplicatePatientsData (the duplicates' sessions and categories go
    /// to the master, the duplicates are deleted); duplicates (the same first name, last name and
    /// birth date): SearchForDuplicatePatientsAsync none, List&lt;MergePatientsSearchData&gt; (a
    /// group each); GetDuplicatePatientsDataAsync List&lt;int&gt;, List&lt;DuplicatePatientsData&gt;
    /// (missing patients left out); CheckDuplicatePatient Noah4Patient (FirstName, LastName,
    /// BirthDate), bool; PutPatientIdentification Noah4PatientIdentification;
    /// GetDatabaseProperties none, Dictionary&lt;string, object&gt; (DatabaseType, DatabaseSize).
    /// kept in the configuration database by patient (ConfigurationScopes.Patient): GetPatientComment
    /// Noah4PatientComment (PatientID, Format), Noah4PatientComment (null: none); PutPatientComment
    /// Noah4PatientComment; GetPatientData Noah4PatientData (PatientID, DataType), Noah4PatientData
    /// (null: none); PutPatientData Noah4PatientData (null Data removes it); categories: GetCategories
    /// none, Noah4Category[]; PutCategory Noah4Category (id 0 adds), its id; DeleteCategory
    /// Noah4Category; GetCategoryReferenceBypatientId patient ID and GetCategoryReferenceByCategoryId
    /// category ID, Noah4CategoryReference[]; PutCategoryRefeence / DeleteCategoryReference
    /// Noah4CategoryReference. messages: GetAllMessages none, List&lt;Noah4Message&gt;;
    /// GetActiveMessagesByMessageGroup group (0: all), List&lt;Noah4Message&gt;; DeleteMessage
    /// message ID (announced as MessageDeleted). GetPortalInfos none, List&lt;PortalInfo&gt; (empty).
    /// jobs: StartAdvancedSearchJob AdvancedSearchData and WebExportNoah4Action
    /// Noah4WebExportNoah4Action, the job ID (string); JobStatus job ID, percent done (int, 100 when
    /// ended); FinishJob job ID, the result (the search: List&lt;int&gt; of patient IDs) or the job's
    /// fault. GetActionManufacturers none, int[].
    /// web integration (the plug-in's INoah4WebIntegration): IsWELVOLIAEnabled none, bool (false
    /// without one); GetPatientsToResolve none, List&lt;Noah4WELVOLIAPatientActions&gt;;
    /// UpdateResolvedPatientInWELVOLIA patient ID (int or text), int; IsResolveNeeded none, bool;
    /// GetCustomMetaDataAssembly none, byte[]; GetWELVOLIAConfiguration none, Noah4WELVOLIAConfiguration.
    /// sessions and actions: GetNoah4SessionsForPatient patient ID, Noah4Session[];
    /// GetPutNoah4Session Noah4Session, Noah4Session as stored; GetNoah4ActionsForSession session ID,
    /// Noah4Action[] with data; GetNoah4ActionsInclusiveFastViewsForSession the same with fast views;
    /// GetNoah4Action action ID, Noah4Action; PutNoah4Action / PutNoah4ActionNHAXImport Noah4Action,
    /// Noah4Action as stored; GetActionRefsForAction action ID, int[]; PutActionRefsForAction
    /// Noah4ActionRefs; GetActionsForPatient Noah4PatientActions (DataTypes "(1,129)" or null for all),
    /// the command with the actions; GetActionIDsWithFastView int[], the IDs that have a fast view;
    /// PurgeActions int[] (the removed actions lose their archived versions, references and fast view).
    /// export: GetPatientExportData patient ID, PatientExportData (patient, sessions with actions and
    /// their references, module setups; null: none); PutPatientModuleSetupData Noah4PatientModuleSetupData.
    /// configuration: GetConfigurationData, PutConfigurationData, PutConfigurationDataByPropertyValue,
    /// DeleteConfigurationDatabyScope, GetAllConfigurationDataByScope as the engine command of the
    /// same name (Noah4ConfigData, byte[]; Noah4ConfigurationDataByPropertyValue, Noah4ConfigurationDataByPropertyValue[]);
    /// GetPcIdentifier none, string. SendNotificationToAll Noah4Notification.
    /// </summary>
    public partial class NoahSystemCommandHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoahSystemCommandHandler));

        private readonly INoah4Database db;
        private readonly INoah4CfgDatabase cfg;
        private readonly object callContext;
        private readonly System.Action<Noah4Notification> notify;

        private NoahSystemCommandHandler(INoah4Database db, INoah4CfgDatabase cfg, object callContext, System.Action<Noah4Notification> notify)
        {
            this.db = db;
            this.cfg = cfg;
            this.callContext = callContext;
            this.notify = notify;
        }

        /// <summary>
        /// Answers the Noah4SystemCommand in command; the answer replaces it. Faults of the databases
        /// reach the caller as their exceptions.
        /// </summary>
        public static void Handle(INoah4Database db, INoah4CfgDatabase cfg, object callContext, ref object command, System.Action<Noah4Notification> notify)
        {
            command = new NoahSystemCommandHandler(db, cfg, callContext, notify).Answer((Noah4SystemCommand)command);
        }

        private object Answer(Noah4SystemCommand cmd)
        {
            object data = cmd.Data;
            switch (cmd.Command)
            {
                case Noah4SystemCommandEnum.ValidateUser:
                    return ValidateUser((Noah4ValidateUser)data);
                case Noah4SystemCommandEnum.GetUsers:
                    return Users.GetUsers();
                case Noah4SystemCommandEnum.GetUser:
                    return FindUser((int)data);
                case Noah4SystemCommandEnum.PutUser:
                    return PutUser((Noah4User)data);
                case Noah4SystemCommandEnum.GetUserIdFromUserInitials:
                    {
                        Noah4User user = Users.GetUsers().FirstOrDefault(u => u.Initials == (string)data);
                        return user == null ? 0 : user.ID;
                    }
                case Noah4SystemCommandEnum.GetRoles:
                    return GetRoles();
                case Noah4SystemCommandEnum.GetDefaultRoles:
                    return Util.DefaultUserRoles;
                case Noah4SystemCommandEnum.GetRole:
                    return GetRole((RoleID)data);
                case Noah4SystemCommandEnum.GetRoleFromUserID:
                    {
                        Noah4User user = FindUser((int)data);
                        return user == null ? null : GetRole((RoleID)user.Rights);
                    }
                case Noah4SystemCommandEnum.PutRole:
                    PutSetting(ConfigurationScopes.UserRoles, "Roles", (Noah4UserRole[])data);
                    return null;
                case Noah4SystemCommandEnum.GetLoginSystemInf:
                    return GetSetting<Noah4LoginSystemInf>(ConfigurationScopes.LoginSystemInf, "LoginSystemInf") ?? new Noah4LoginSystemInf();
                case Noah4SystemCommandEnum.SetLoginSystemInf:
                    PutSetting(ConfigurationScopes.LoginSystemInf, "LoginSystemInf", Util.FromNoah4LoginSystemInf((Noah4LoginSystemInf)data));
                    return null;
                case Noah4SystemCommandEnum.GetSingleSignOnID:
                    {
                        Noah4ManageSingleSignOnID sso = (Noah4ManageSingleSignOnID)data;
                        return GetSetting<string[]>(ConfigurationScopes.SingleSignOnID + sso.LoginProvider, sso.UserID.ToString()) ?? new string[0];
                    }
                case Noah4SystemCommandEnum.ManageSingleSignOnID:
                    {
                        Noah4ManageSingleSignOnID sso = (Noah4ManageSingleSignOnID)data;
                        PutSetting(ConfigurationScopes.SingleSignOnID + sso.LoginProvider, sso.UserID.ToString(), sso.DeleteID ? new string[0] : sso.ProviderKeys ?? new string[0]);
                        return null;
                    }

                case Noah4SystemCommandEnum.GetPatient:
                    return ReadPatient(data is Guid ? db.GetPatient((Guid)data, callContext) : db.GetPatient((int)data, callContext));
                case Noah4SystemCommandEnum.PutPatient:
                    {
                        Noah4Patient patient = (Noah4Patient)data;
                        Patient stored = db.PutPatient(ToPatient(patient), callContext);
                        patient.ID = stored.patientID;
                        KeepPatient(patient);
                        return ReadPatient(stored);
                    }
                case Noah4SystemCommandEnum.DeletePatient:
                    DeletePatient((int)data, cmd);
                    return null;
                case Noah4SystemCommandEnum.GetPatients:
                    return GetPatients((Noah4GetPatients)data);
                case Noah4SystemCommandEnum.GetPatientsCount:
                    {
                        int? total = null;
                        db.GetPatients(SearchText(data as Noah4GetPatients), 1, 1, ref total, callContext);
                        return total ?? 0;
                    }
                case Noah4SystemCommandEnum.GetPatientIdsByPatientFirstLastName:
                    {
                        string[] name = (string[])data;
                        return PatientsNamed(name[0], name[1]).Select(p => p.patientID).ToArray();
                    }
                case Noah4SystemCommandEnum.GetNoah4PatientsToResolve:
                    {
                        // Searching for a back-end system patient ID, only those that have none yet
                        // (as the web integration never replaces a link).
                        PatientResolveData resolve = (PatientResolveData)data;
                        return PatientsNamed(resolve.FirstName, resolve.LastName).Select(ReadPatient)
                            .Where(p => !resolve.SearchBESPID || string.IsNullOrWhiteSpace(p.BackEndSystemPatientId)).ToList();
                    }
                case Noah4SystemCommandEnum.GetPatientNumbering:
                    return db.AutomaticPatientNumbering;
                case Noah4SystemCommandEnum.PutPatientNumbering:
                    db.AutomaticPatientNumbering = (bool)data;
                    return null;
                case Noah4SystemCommandEnum.CheckUniquepatientNo:
                    return KeptPatientID(p => p.PatientNo, (string)data);
                case Noah4SystemCommandEnum.GetPatientIdByBackEndSystemPatientId:
                    return KeptPatientID(p => p.BackEndSystemPatientId, (string)data);
                case Noah4SystemCommandEnum.UpdatePatientIdBackEndSystemPatientId:
                    {
                        Noah4UpdatePatientIdBackEndSystemPatientId update = (Noah4UpdatePatientIdBackEndSystemPatientId)data;
                        Noah4Patient patient = ReadPatient(db.GetPatient(update.PatientID, callContext));
                        if (patient != null)
                        {
                            patient.BackEndSystemPatientId = update.BackEndSystemPatientID;
                            KeepPatient(patient);
                        }
                        return null;
                    }
                case Noah4SystemCommandEnum.MergeDuplicatePatients:
                    MergePatients((MergeDuplicatePatientsData)data, cmd);
                    return null;
                case Noah4SystemCommandEnum.SearchForDuplicatePatientsAsync:
                    return AllPatients(null).Select(ToNoah4Patient).GroupBy(DuplicateKey).Where(g => g.Count() > 1)
                        .Select(g => new MergePatientsSearchData { MatchId = g.Select(p => p.ID).ToList() }).ToList();
                case Noah4SystemCommandEnum.GetDuplicatePatientsDataAsync:
                    return ((List<int>)data).Select(id => ReadPatient(db.GetPatient(id, callContext))).Where(p => p != null).Select(p => new DuplicatePatientsData
                    {
                        ID = p.ID, FirstName = p.FirstName, LastName = p.LastName, MiddleName = p.MiddleName, BirthDate = p.BirthDate, Gender = p.Gender,
                        SSNumber = p.SSNumber, City = p.City, PatientNo = p.PatientNo
                    }).ToList();
                case Noah4SystemCommandEnum.CheckDuplicatePatient:
                    {
                        Noah4Patient patient = (Noah4Patient)data;
                        return AllPatients(patient.FirstName + " " + patient.LastName).Any(p => DuplicateKey(ToNoah4Patient(p)).Equals(DuplicateKey(patient)));
                    }
                case Noah4SystemCommandEnum.PutPatientIdentification:
                    {
                        Noah4PatientIdentification identification = (Noah4PatientIdentification)data;
                        db.PutPatientIdentification(identification.PatientID, identification.ManufactureID, identification.IdentificationData, callContext);
                        return null;
                    }
                case Noah4SystemCommandEnum.GetDatabaseProperties:
                    return db.GetDatabaseProperties();
                case Noah4SystemCommandEnum.GetPatientComment:
                    {
                        Noah4PatientComment comment = (Noah4PatientComment)data;
                        return GetSetting<Noah4PatientComment>(ConfigurationScopes.Patient + comment.PatientID, "Comment" + comment.Format);
                    }
                case Noah4SystemCommandEnum.PutPatientComment:
                    {
                        Noah4PatientComment comment = (Noah4PatientComment)data;
                        comment.LastUpdate = DateTime.Now;
                        PutSetting(ConfigurationScopes.Patient + comment.PatientID, "Comment" + comment.Format, comment);
                        return null;
                    }
                case Noah4SystemCommandEnum.GetPatientData:
                    {
                        Noah4PatientData patientData = (Noah4PatientData)data;
                        return GetSetting<Noah4PatientData>(ConfigurationScopes.Patient + patientData.PatientID, "Data" + patientData.DataType);
                    }
                case Noah4SystemCommandEnum.PutPatientData:
                    {
                        Noah4PatientData patientData = (Noah4PatientData)data;
                        PutSetting(ConfigurationScopes.Patient + patientData.PatientID, "Data" + patientData.DataType, patientData.Data == null ? null : patientData);
                        return null;
                    }

                case Noah4SystemCommandEnum.GetCategories:
                    return GetCategories();
                case Noah4SystemCommandEnum.PutCategory:
                    return PutCategory((Noah4Category)data);
                case Noah4SystemCommandEnum.DeleteCategory:
                    PutSetting(ConfigurationScopes.Categories, "Categories", GetCategories().Where(c => c.id != ((Noah4Category)data).id).ToArray());
                    return null;
                case Noah4SystemCommandEnum.GetCategoryReferenceBypatientId:
                    return PatientCategories((int)data).Select(c => new Noah4CategoryReference { PatientId = (int)data, CategoryId = c }).ToArray();
                case Noah4SystemCommandEnum.GetCategoryReferenceByCategoryId:
                    return PatientScopes().Where(patientID => PatientCategories(patientID).Contains((int)data))
                        .Select(patientID => new Noah4CategoryReference { PatientId = patientID, CategoryId = (int)data }).ToArray();
                case Noah4SystemCommandEnum.PutCategoryRefeence:
                    {
                        Noah4CategoryReference reference = (Noah4CategoryReference)data;
                        PutPatientCategories(reference.PatientId, PatientCategories(reference.PatientId).Union(new[] { reference.CategoryId }));
                        return null;
                    }
                case Noah4SystemCommandEnum.DeleteCategoryReference:
                    {
                        Noah4CategoryReference reference = (Noah4CategoryReference)data;
                        PutPatientCategories(reference.PatientId, PatientCategories(reference.PatientId).Where(c => c != reference.CategoryId));
                        return null;
                    }

                case Noah4SystemCommandEnum.GetAllMessages:
                    return Messages().ToList();
                case Noah4SystemCommandEnum.GetActiveMessagesByMessageGroup:
                    // Group 0 (None): the messages of every group.
                    return Messages().Where(m => Convert.ToInt32(data) == 0 || m.MessageGroup == Convert.ToInt32(data)).ToList();
                case Noah4SystemCommandEnum.DeleteMessage:
                    PutSetting(ConfigurationScopes.Messages, "Messages", Messages().Where(m => m.ID != (int)data).ToArray());
                    Notify(cmd, new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.MessageDeleted, MessageID = (int)data });
                    return null;
                case Noah4SystemCommandEnum.GetPatientExportData:
                    return GetPatientExportData((int)data);
                case Noah4SystemCommandEnum.PutPatientModuleSetupData:
                    {
                        Noah4PatientModuleSetupData setup = (Noah4PatientModuleSetupData)data;
                        db.PutPatientSetup(setup.PatientID, setup.ModuleID, setup.SetupData, callContext);
                        return null;
                    }

                case Noah4SystemCommandEnum.GetNoah4SessionsForPatient:
                    return db.GetSessions((int)data, callContext).Select(s => new Noah4Session { ID = s.Id, PatientID = s.PatientId, CreateDate = s.CreateDate }).ToArray();
                case Noah4SystemCommandEnum.GetPutNoah4Session:
                    {
                        Noah4Session n = (Noah4Session)data;
                        Session session = new Session { Id = n.ID, PatientId = n.PatientID, CreateDate = n.CreateDate };
                        db.PutSession(ref session, callContext);
                        n.ID = session.Id;
                        n.CreateDate = session.CreateDate;
                        return n;
                    }
                case Noah4SystemCommandEnum.GetNoah4ActionsForSession:
                    return db.GetActions((int)data, callContext).Select(a => WithData(ToNoah4Action(a), false)).ToArray();
                case Noah4SystemCommandEnum.GetNoah4ActionsInclusiveFastViewsForSession:
                    return db.GetActions((int)data, callContext).Select(a => WithData(ToNoah4Action(a), true)).ToArray();
                case Noah4SystemCommandEnum.GetNoah4Action:
                    return ToNoah4Action(db.GetAction((int)data, callContext));
                case Noah4SystemCommandEnum.PutNoah4Action:
                case Noah4SystemCommandEnum.PutNoah4ActionNHAXImport:
                    return PutAction((Noah4Action)data);
                case Noah4SystemCommandEnum.GetActionRefsForAction:
                    return db.GetActionReferences((int)data, callContext);
                case Noah4SystemCommandEnum.PutActionRefsForAction:
                    {
                        // Without DeleteExisting the references are added to those stored.
                        Noah4ActionRefs refs = (Noah4ActionRefs)data;
                        int[] references = refs.ActionRefs ?? new int[0];
                        if (!refs.DeleteExisting)
                            references = (db.GetActionReferences(refs.ActionID, callContext) ?? new int[0]).Union(references).ToArray();
                        db.PutActionReferences(refs.ActionID, references, callContext);
                        return null;
                    }
                case Noah4SystemCommandEnum.GetActionsForPatient:
                    {
                        Noah4PatientActions pa = (Noah4PatientActions)data;
                        int[] types = pa.DataTypes == null ? null : pa.DataTypes.Split(new[] { '(', ',', ')', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                        pa.Actions = types != null && types.Length == 0 ? new Noah4Action[0]
                            : db.GetActions(pa.PatientID, new ActionFilter { DataTypes = types }, callContext).Select(a => WithData(ToNoah4Action(a), false)).ToArray();
                        cmd.Data = pa;
                        return cmd;
                    }
                case Noah4SystemCommandEnum.GetActionIDsWithFastView:
                    return ((int[])data).Where(id => { FastView fastView; db.GetFastView(id, out fastView, callContext); return fastView != null; }).ToArray();
                case Noah4SystemCommandEnum.PurgeActions:
                    foreach (int id in (int[])data)
                    {
                        db.DeleteArchivedActions(id, callContext);
                        db.DeleteActionReferences(id, callContext);
                        db.DeleteFastView(id, callContext);
                    }
                    return null;

                case Noah4SystemCommandEnum.GetConfigurationData:
                    return Engine(Noah4EngineCommandEnum.GetConfigurationData, data);
                case Noah4SystemCommandEnum.PutConfigurationData:
                    Engine(Noah4EngineCommandEnum.PutConfigurationData, data);
                    Notify(cmd, new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.NoahCfgValuesAdded });
                    return null;
                case Noah4SystemCommandEnum.GetAllConfigurationDataByScope:
                    return Engine(Noah4EngineCommandEnum.GetAllConfigurationDataByScope, data);
                case Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue:
                    Engine(Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue, data);
                    Notify(cmd, new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.NoahCfgValuesAdded });
                    return null;
                case Noah4SystemCommandEnum.DeleteConfigurationDatabyScope:
                    Engine(Noah4EngineCommandEnum.DeleteConfigurationDatabyScope, data);
                    Notify(cmd, new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.NoahCfgValuesAdded });
                    return null;
                case Noah4SystemCommandEnum.GetPcIdentifier:
                    {
                        // Made the first time it is asked for, then kept.
                        string id = GetSetting<string>(ConfigurationScopes.PcIdentifier, "Guid");
                        if (id == null)
                        {
                            id = Guid.NewGuid().ToString();
                            PutSetting(ConfigurationScopes.PcIdentifier, "Guid", id);
                        }
                        return id;
                    }

                case Noah4SystemCommandEnum.SendNotificationToAll:
                    if (notify != null)
                        notify((Noah4Notification)data);
                    return null;

                case Noah4SystemCommandEnum.StartAdvancedSearchJob:
                    return StartJob(job => AdvancedSearch(data, job));
                case Noah4SystemCommandEnum.WebExportNoah4Action:
                    {
                        INoah4WebIntegration web = Web;
                        return StartJob(job => { web.WebExportNoah4Action((Noah4WebExportNoah4Action)data); return null; });
                    }
                case Noah4SystemCommandEnum.JobStatus:
                    return JobPercent((string)data);
                case Noah4SystemCommandEnum.FinishJob:
                    return FinishJob((string)data);
                case Noah4SystemCommandEnum.GetActionManufacturers:
                    // A search by manufacturer reads the devices' data, which this server does not.
                    return new int[0];

                case Noah4SystemCommandEnum.IsWELVOLIAEnabled:
                    return db is INoah4WebIntegration && ((INoah4WebIntegration)db).IsWELVOLIAEnabled;
                case Noah4SystemCommandEnum.GetPatientsToResolve:
                    return Web.GetPatientsToResolve();
                case Noah4SystemCommandEnum.UpdateResolvedPatientInWELVOLIA:
                    return Web.UpdateResolvedPatientInWELVOLIA(Convert.ToInt32(data));
                case Noah4SystemCommandEnum.IsResolveNeeded:
                    return Web.IsResolveNeeded();
                case Noah4SystemCommandEnum.GetCustomMetaDataAssembly:
                    return Web.GetCustomMetaDataAssembly();
                case Noah4SystemCommandEnum.GetWELVOLIAConfiguration:
                    // The plug-in's web integration hands out no configuration of its own
                    // (INoah4WebIntegration): neither transmission is on.
                    return new Noah4WELVOLIAConfiguration();
                case Noah4SystemCommandEnum.GetPortalInfos:
                    // Portal infos come from NoahES alone; this server has none.
                    return new List<PortalInfo>();

                default:
                    log.WarnFormat("NoahSystemCommandHandler: {0} is not answered here", cmd.Command);
                    return DatabaseNotification.DataObjectUnknown;
            }
        }

        private void Notify(Noah4SystemCommand cmd, Noah4Notification notification)
        {
            if (notify != null && !cmd.SkipSendEvent)
                notify(notification);
        }

        #region Users and login
        private INoah4UserDatabase Users
        {
            get
            {
                INoah4UserDatabase users = db as INoah4UserDatabase;
                if (users == null)
                    throw new NotSupportedException("The database plug-in keeps no user list (INoah4UserDatabase)");
                return users;
            }
        }

        private Noah4User FindUser(int userID)
        {
            return Users.GetUsers().FirstOrDefault(u => u.ID == userID);
        }

        /// <summary>
        /// An active user of the name; with ValidatePassword his password must match the client
        /// hash sent (a user without a password signs in with an empty one).
        /// </summary>
        private Noah4ValidateUserReply ValidateUser(Noah4ValidateUser login)
        {
            Noah4User user = Users.GetUsers().FirstOrDefault(u => string.Equals(u.UserName, login.UserName, StringComparison.OrdinalIgnoreCase));
            bool valid = user != null && user.UserActive && (!login.ValidatePassword
                || (string.IsNullOrEmpty(user.Password) ? login.PasswordClientHash == PasswordHash.CreateClientHash("")
                    : login.PasswordClientHash != null && PasswordHash.ValidatePassword(login.PasswordClientHash, user.Password)));
            return new Noah4ValidateUserReply { Result = valid ? ValidateUserResult.Success : ValidateUserResult.Failure, User = valid ? user : null };
        }

        /// <summary>
        /// A null password keeps the stored one; a new one dates the change. The image, phone, notes
        /// and imported name and initials sent as null keep the stored ones (an edit sends a new
        /// user). Returns the user's ID.
        /// </summary>
        private int PutUser(Noah4User user)
        {
            Noah4User stored = user.ID == 0 ? null : FindUser(user.ID);
            if (stored != null)
            {
                user.Image = user.Image ?? stored.Image;
                user.PhoneNumber = user.PhoneNumber ?? stored.PhoneNumber;
                user.Notes = user.Notes ?? stored.Notes;
                user.ImportedInitials = user.ImportedInitials ?? stored.ImportedInitials;
                user.ImportedUserName = user.ImportedUserName ?? stored.ImportedUserName;
            }
            if (user.Password == null)
                user.Password = stored == null ? null : stored.Password;
            else if (stored == null || stored.Password != user.Password)
                user.LastChangedPswd = DateTime.Now;
            Users.PutUser(user);
            return user.ID != 0 ? user.ID : Users.GetUsers().First(u => u.UserName == user.UserName).ID;
        }

        /// <summary>
        /// The user levels as stored, else the defaults.
        /// </summary>
        private Noah4UserRole[] GetRoles()
        {
            return GetSetting<Noah4UserRole[]>(ConfigurationScopes.UserRoles, "Roles") ?? Util.DefaultUserRoles;
        }

        private Noah4UserRole GetRole(RoleID roleID)
        {
            return GetRoles().FirstOrDefault(r => r.RoleID == roleID);
        }
        #endregion

        #region Patients, sessions and actions
        /// <summary>
        /// The Noah4Patient fields the facade's Patient holds; the others (number, addresses, phones,
        /// e-mail, SSNumber, insurance, referral, physician, other, dates, back-end system patient ID)
        /// are kept in the patient's scope.
        /// </summary>
        private static readonly string[] FacadeFields = { "ID", "ActivePatient", "PatientGUID", "FirstName", "LastName", "MiddleName", "Gender", "BirthDate", "UserID", "Title" };

        /// <summary>
        /// The patient whole: what the facade holds, with the fields kept in his scope; null for none.
        /// </summary>
        private Noah4Patient ReadPatient(Patient patient)
        {
            Noah4Patient p = ToNoah4Patient(patient);
            Noah4Patient kept = p == null ? null : GetSetting<Noah4Patient>(ConfigurationScopes.Patient + p.ID, "Patient");
            if (kept != null)
                foreach (FieldInfo field in typeof(Noah4Patient).GetFields().Where(f => !FacadeFields.Contains(f.Name)))
                    field.SetValue(p, field.GetValue(kept));
            return p;
        }

        /// <summary>
        /// Keeps the patient (with his ID) in his scope, changed now.
        /// </summary>
        private void KeepPatient(Noah4Patient patient)
        {
            patient.LastModifiedDate = DateTime.Now;
            PutSetting(ConfigurationScopes.Patient + patient.ID, "Patient", patient);
        }

        /// <summary>
        /// The IDs of the patients with a scope.
        /// </summary>
        private IEnumerable<int> PatientScopes()
        {
            return (Engine(Noah4EngineCommandEnum.GetConfigurationDataObjects, null) as string[] ?? new string[0]).Where(scope => scope.StartsWith(ConfigurationScopes.Patient)).Distinct()
                .Select(scope => int.Parse(scope.Substring(ConfigurationScopes.Patient.Length)));
        }

        /// <summary>
        /// The patients kept in their scopes that are still in the database and whose field fits
        /// (one read a patient scope).
        /// </summary>
        private IEnumerable<Patient> KeptPatients(Func<Noah4Patient, bool> fits)
        {
            return PatientScopes().Select(id => GetSetting<Noah4Patient>(ConfigurationScopes.Patient + id, "Patient"))
                .Where(p => p != null && fits(p)).Select(p => db.GetPatient(p.ID, callContext)).Where(p => p != null);
        }

        /// <summary>
        /// The ID of the patient whose kept field holds the value; 0 for none or no value.
        /// </summary>
        private int KeptPatientID(Func<Noah4Patient, string> field, string value)
        {
            Patient holder = string.IsNullOrEmpty(value) ? null : KeptPatients(p => field(p) == value).FirstOrDefault();
            return holder == null ? 0 : holder.patientID;
        }

        /// <summary>
        /// The conversion of 069's Util, with the stored GUID, title and state kept; null for none.
        /// </summary>
        private static Noah4Patient ToNoah4Patient(Patient patient)
        {
            if (patient == null)
                return null;
            Noah4Patient p = Util.CreateNoah4PatientObjectFromPatientObject(patient, patient.userID);
            p.PatientGUID = patient.patientGuid;
            p.Title = patient.title;
            p.ActivePatient = patient.Active;
            return p;
        }

        private static Patient ToPatient(Noah4Patient n)
        {
            Patient p = Util.CreatePatientFronNoah4Patientobject(n);
            p.patientGuid = n.PatientGUID;
            p.title = n.Title;
            p.Active = n.ActivePatient;
            p.userID = n.UserID;
            return p;
        }

        /// <summary>
        /// "%" (the list's refresh: any) searches nothing.
        /// </summary>
        private static string SearchText(Noah4GetPatients query)
        {
            string text = query == null || query.Search == null ? null : query.Search.SearchString;
            return text == "%" ? null : text;
        }

        /// <summary>
        /// Every patient the search finds (all for none), in one page.
        /// </summary>
        private Patient[] AllPatients(string search)
        {
            int? total = null;
            return db.GetPatients(search, 1, int.MaxValue, ref total, callContext) ?? new Patient[0];
        }

        /// <summary>
        /// The patients of the names (either case).
        /// </summary>
        private IEnumerable<Patient> PatientsNamed(string first, string last)
        {
            return AllPatients(first + " " + last)
                .Where(p => string.Equals(p.firstName, first, StringComparison.OrdinalIgnoreCase) && string.Equals(p.lastName, last, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Every patient the list's search finds: by name (the plug-in's search) or by the start of
        /// his patient number (kept in his scope).
        /// </summary>
        private Patient[] SearchPatients(string search)
        {
            Patient[] byName = AllPatients(search);
            if (string.IsNullOrWhiteSpace(search))
                return byName;
            return byName.Concat(KeptPatients(p => p.PatientNo != null && p.PatientNo.StartsWith(search.Trim(), StringComparison.OrdinalIgnoreCase) && !byName.Any(n => n.patientID == p.ID))).ToArray();
        }

        /// <summary>
        /// A page of the patients the search finds; with InIDs, of those patients (that match the
        /// search, when there is one), pages counted from 0; page size 0 for all. A search for all
        /// (page size 0 or InIDs) also finds by patient number; one read a patient for the fields
        /// kept in his scope.
        /// </summary>
        private Noah4Patient[] GetPatients(Noah4GetPatients query)
        {
            string search = SearchText(query);
            int? total = null;
            IEnumerable<Patient> patients;
            if (query.InIDs != null && query.InIDs.Length > 0)
            {
                patients = search == null ? query.InIDs.Select(id => db.GetPatient(id, callContext))
                    : SearchPatients(search).Where(p => query.InIDs.Contains(p.patientID));
                if (query.PageSize > 0)
                    patients = patients.Skip(query.Page * query.PageSize).Take(query.PageSize);
            }
            else
            {
                patients = query.PageSize > 0 ? db.GetPatients(search, query.Page, query.PageSize, ref total, callContext) : SearchPatients(search);
            }
            return patients.Select(ReadPatient).ToArray();
        }

        /// <summary>
        /// The patient goes with what the configuration database keeps of him.
        /// </summary>
        private void DeletePatient(int patientID, Noah4SystemCommand cmd)
        {
            db.DeletePatient(patientID, callContext);
            Engine(Noah4EngineCommandEnum.DeleteConfigurationDatabyScope, ConfigurationScopes.Patient + patientID);
            Notify(cmd, new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.PatientDeleted, PatientID = patientID });
        }

        /// <summary>
        /// Patients are duplicates when first name, last name (either case) and birth date agree.
        /// </summary>
        private static object DuplicateKey(Noah4Patient p)
        {
            return new { First = (p.FirstName ?? "").ToUpperInvariant(), Last = (p.LastName ?? "").ToUpperInvariant(), p.BirthDate.Date };
        }

        /// <summary>
        /// The duplicates' sessions (with their actions) and categories go to the master; then the
        /// duplicates are deleted.
        /// </summary>
        private void MergePatients(MergeDuplicatePatientsData merge, Noah4SystemCommand cmd)
        {
            int master = merge.MasterPatientId;
            foreach (int duplicate in (merge.DuplicatePatientIds ?? new int[0]).Where(id => id != master).Distinct())
            {
                foreach (Session session in db.GetSessions(duplicate, callContext) ?? new Session[0])
                {
                    Session moved = session;
                    moved.PatientId = master;
                    db.PutSession(ref moved, callContext);
                }
                PutPatientCategories(master, PatientCategories(master).Union(PatientCategories(duplicate)));
                DeletePatient(duplicate, cmd);
            }
            Notify(cmd, new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.PatientUpdated, PatientID = master });
        }

        /// <summary>
        /// The patient with his sessions, their actions (data, fast view, references) and his
        /// module setups, for an export; null for no patient.
        /// </summary>
        private PatientExportData GetPatientExportData(int patientID)
        {
            Noah4Patient patient = ReadPatient(db.GetPatient(patientID, callContext));
            if (patient == null)
                return null;
            return new PatientExportData
            {
                Noah4Patient = patient,
                Noah4Session = db.GetSessions(patientID, callContext).Select(s => new Noah4SessionEx
                {
                    ID = s.Id, PatientID = s.PatientId, CreateDate = s.CreateDate,
                    Noah4Actions = db.GetActions(s.Id, callContext).Select(a => new Noah4ActionEx { Noah4Action = WithData(ToNoah4Action(a), true), Actionrefs = db.GetActionReferences(a.actionId, callContext) }).ToArray()
                }).ToArray(),
                Noah4PatientModuleSetupDatas = (db.GetPatientsSetup(patientID, 0, callContext) ?? new PatientSetup[0])
                    .Select(p => new Noah4PatientModuleSetupData { PatientID = p.PatientId, ModuleID = p.ModuleId, SetupData = p.Setup }).ToArray()
            };
        }

        private static Noah4Action ToNoah4Action(Action action)
        {
            return new Noah4Action
            {
                ID = action.actionId, SessionID = action.sessionId, UserID = action.userId, ModuleID = action.moduleId, DataTypeCode = (short)action.opcode,
                DeviceType = action.deviceType, DataFmtStd = action.dataFmtStd, DataFmtExt = action.dataFmtExt, ActionGUID = action.actionGuid, Hidden = action.hidden,
                Description = action.name, CreateDate = action.actionDate, LastModifiedDate = action.actionTime, Removed = action.deleted, IsArchived = action.archived,
                PublicBlob = action.publicData, PrivateBlob = action.privateData
            };
        }

        private Noah4Action WithData(Noah4Action action, bool withFastView)
        {
            db.GetActionData(action.ID, out action.PublicBlob, out action.PrivateBlob, callContext);
            if (withFastView)
                db.GetFastView(action.ID, out action.FastView, callContext);
            return action;
        }

        /// <summary>
        /// The action comes back with the ID, GUID and dates it was stored with.
        /// </summary>
        private Noah4Action PutAction(Noah4Action n)
        {
            Action action = new Action
            {
                actionId = n.ID, sessionId = n.SessionID, userId = n.UserID, moduleId = n.ModuleID, opcode = n.DataTypeCode, name = n.Description,
                deviceType = n.DeviceType, dataFmtStd = n.DataFmtStd, dataFmtExt = n.DataFmtExt, actionDate = n.CreateDate, actionTime = n.LastModifiedDate, deleted = n.Removed, archived = n.IsArchived, actionGuid = n.ActionGUID, hidden = n.Hidden
            };
            db.PutAction(ref action, n.PublicBlob, n.PrivateBlob, n.FastView, callContext);
            n.ID = action.actionId;
            n.ActionGUID = action.actionGuid;
            n.CreateDate = action.actionDate;
            n.LastModifiedDate = action.actionTime;
            return n;
        }
        #endregion

        #region Categories
        /// <summary>
        /// In their order.
        /// </summary>
        private Noah4Category[] GetCategories()
        {
            return (GetSetting<Noah4Category[]>(ConfigurationScopes.Categories, "Categories") ?? new Noah4Category[0]).OrderBy(c => c.Order).ThenBy(c => c.id).ToArray();
        }

        /// <summary>
        /// A new category (id 0) gets the next id; returns its id.
        /// </summary>
        private int PutCategory(Noah4Category category)
        {
            Noah4Category[] categories = GetCategories();
            if (category.id == 0)
                category.id = categories.Select(c => c.id).DefaultIfEmpty(0).Max() + 1;
            PutSetting(ConfigurationScopes.Categories, "Categories", categories.Where(c => c.id != category.id).Concat(new[] { category }).ToArray());
            return category.id;
        }

        private int[] PatientCategories(int patientID)
        {
            return GetSetting<int[]>(ConfigurationScopes.Patient + patientID, "Categories") ?? new int[0];
        }

        private void PutPatientCategories(int patientID, IEnumerable<int> categories)
        {
            PutSetting(ConfigurationScopes.Patient + patientID, "Categories", categories.ToArray());
        }
        #endregion

        #region Configuration
        /// <summary>
        /// The system messages kept (every one active until deleted).
        /// </summary>
        private Noah4Message[] Messages()
        {
            return GetSetting<Noah4Message[]>(ConfigurationScopes.Messages, "Messages") ?? new Noah4Message[0];
        }

        /// <summary>
        /// An engine command of the configuration database; the member of the same name, never the
        /// same value.
        /// </summary>
        private object Engine(Noah4EngineCommandEnum command, object data)
        {
            object o = new Noah4EngineCommand { Command = command, Data = data };
            cfg.HandleNoahEngineDataObject(ref o);
            return o;
        }

        /// <summary>
        /// The property of the scope as XML of T; null when it is not stored.
        /// </summary>
        private T GetSetting<T>(string scope, string property) where T : class
        {
            Noah4ConfigurationDataByPropertyValue[] values = Engine(Noah4EngineCommandEnum.GetAllConfigurationDataByScope, new Noah4ConfigurationDataByPropertyValue { Scope = scope }) as Noah4ConfigurationDataByPropertyValue[];
            Noah4ConfigurationDataByPropertyValue value = values == null ? null : values.FirstOrDefault(v => v.Property == property);
            if (value == null || value.Value == null)
                return null;
            using (StringReader reader = new StringReader(value.Value))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        private void PutSetting<T>(string scope, string property, T setting)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, setting);
                Engine(Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue, new Noah4ConfigurationDataByPropertyValue { Scope = scope, Property = property, Value = writer.ToString() });
            }
        }
        #endregion
    }
}
