/*
 * Serves one client's data requests by handing each to the database, unbound-action database or
 * HIPAA log that the shared NoahDataManager holds, and logs any failure with the client's name
 * before rethrowing it. Most members go through the Call, CallUnBound and CallLog wrappers.
 * Members with ref or out parameters call the store directly, because a lambda cannot capture
 * those parameters. Session and unbound-action puts, and action, session, patient and
 * unbound-action deletes and archives, queue an event for every connection in the
 * ConnectionManager after the store call succeeds. System commands pass NotifySystemNotification
 * along so their events reach every connection too. XML is checked against the .xsd files in the
 * configured data folder, which PutValidationFiles can overwrite, except for data types in the
 * static legacy list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Runtime.CompilerServices;

using log4net;
using log4net.Config;

using PRIVEVEX.Noah.CommonUtil;
using NoahServerPublic;
using NoahServerPublic.Managers;

using NoahServerLib;
using NoahDataObjects;
using NoahDataInterfaces;
using Action = NoahDataObjects.Action;

namespace NoahServerCore
{
    /// <summary>
    /// Holds no data of its own besides the reference to the shared NoahDataManager. Every store it
    /// uses is read from that manager when the call is made.
    /// </summary>
    public class NoahDataManagerIF : ManagerIF, INoahDataManager
    {
        private static  readonly    ILog                    logger = LogManager.GetLogger(typeof(NoahDataManagerIF));  // Log4Net
        
        #region Private

        /// <summary>
        /// Set once by the constructor. The Database and UnBoundDatabase properties and CallLog
        /// read their store from it on every call, so each call uses whatever store the manager
        /// holds at that moment.
        /// </summary>
        private NoahDataManager noahDataManager;

        // Data types whose XML is not validated (legacy managed data types).
        private static List<int> LegacyUncheckedDataTypes;

        // The audiogram data type the audiogram format is validated as.
        private const short AudiogramDataTypeCode = 621;

        // The operation of the action this thread puts (an action's opcode is its data type), for
        // the database layer's report of the write.
        [ThreadStatic]
        internal static opType? PutOperation;

        private INoah4Database Database
        {
            get { return noahDataManager.NoahDatabase; }
        }

        private INoah4UnBoundActionDatabase UnBoundDatabase
        {
            get { return noahDataManager.UnboundActionDatabase; }
        }

        // Each call goes to the loaded plug-in; a failure is logged and passed on to the client.
        private T Call<T>(Func<INoah4Database, T> call)
        {
            // The void overloads wrap their action in a lambda that returns a dummy 0, so this one
            // try/catch serves both shapes. The bare throw rethrows the original exception with
            // its stack trace once HandleException has logged it.
            try
            {
                return call(Database);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        private void Call(System.Action<INoah4Database> call)
        {
            // The 0 is thrown away; it only lets the action fit the Func signature of Call<T>.
            Call(db => { call(db); return 0; });
        }

        private T CallUnBound<T>(Func<INoah4UnBoundActionDatabase, T> call)
        {
            try
            {
                // Same log-and-rethrow handling as Call, against the unbound-action store.
                return call(UnBoundDatabase);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        private void CallUnBound(System.Action<INoah4UnBoundActionDatabase> call)
        {
            CallUnBound(db => { call(db); return 0; });
        }

        private T CallLog<T>(Func<INoah4HIPAALog, T> call)
        {
            try
            {
                // The HIPAA log is read from the manager on each call, as the database is in Call.
                return call(noahDataManager.HIPAALog);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        private void CallLog(System.Action<INoah4HIPAALog> call)
        {
            CallLog(log => { call(log); return 0; });
        }

        // Queues the notification for every connected client.
        internal static void NotifyAll(NotifyEventArgs args)
        {
            // The calling client's own connection is among the keys, so it is told of its own
            // change as well. With no connections, nothing is queued.
            foreach (Guid id in ConnectionManager.Instance.Connections.Keys)
            {
                ConnectionManager.Instance.AddBroadcast(id, args);
            }
        }

        // A patient query as search text: the names it holds.
        private static string QueryText(Patient queryPatient)
        {
            // string.Join writes null names as empty strings and Trim only strips the ends. For
            // example, "Ann", null and "Lee" give "Ann  Lee" with two inner spaces, and a query
            // with all three names null gives "".
            return string.Join(" ", new[] { queryPatient.firstName, queryPatient.midInit, queryPatient.lastName }).Trim();
        }

        /// <summary>
        /// Checks the XML against the XSD schemas in the server's data folder; the errors found are
        /// given in result.
        /// </summary>
        private static bool ValidateXml(byte[] data, out string result)
        {
            // Collects every message instead of stopping at the first one. An empty buffer at the
            // end is the only success.
            var errors = new StringBuilder();
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            // With a handler attached, schema violations are passed to it instead of being thrown,
            // so the read goes on and later violations are collected too.
            settings.ValidationEventHandler += (sender, e) => errors.AppendLine(e.Message);
            string folder = ConfigFile.Values.DataFolder;
            // A missing folder is not an error. No schemas are loaded, and the read below then
            // fails only on XML that is not well formed.
            if (Directory.Exists(folder))
            {
                foreach (string xsd in Directory.GetFiles(folder, "*.xsd"))
                {
                    // A null target namespace takes each schema's own targetNamespace. The folder
                    // is scanned again on every call, so files written by PutValidationFiles count
                    // from the next validation on.
                    settings.Schemas.Add(null, xsd);
                }
            }
            try
            {
                using (XmlReader reader = XmlReader.Create(new MemoryStream(data), settings))
                {
                    // Reading to the end is what drives the validation; the loop body has nothing
                    // to do.
                    while (reader.Read())
                    {
                    }
                }
            }
            catch (XmlException e)
            {
                // XML that is not well formed stops the read with an XmlException. Its message
                // joins the collected errors instead of reaching the caller.
                errors.AppendLine(e.Message);
            }
            result = errors.ToString();
            // For example, one schema violation leaves a single line in result and returns false.
            return errors.Length == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void                    HandleException     ( Exception e )
        {
            // Only logs; every caller rethrows afterwards. The null-conditional keeps a missing
            // client from turning the log call itself into a second exception.
            logger.Error("NoahDataManagerIF: call from " + noahClient?.Name + " failed", e);
        }

        #endregion // Private
        #region Notify callbacks

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 NotifyAllClients    ( NotifyEventArgs args )
        {
            NotifyAll(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void                Notify              ( NotifyEventArgs args )
        {
            // Unlike NotifyAll, this queues the event for this manager's own connection only.
            ConnectionManager.Instance.AddBroadcast(ConnectionGUID, args);
        }

        #endregion // Notify callbacks 
        #region private

        [MethodImpl(MethodImplOptions.NoInlining)]
        static                      NoahDataManagerIF       ()
        {
            // Get a list of legacy managed data types, which historically have not restricted data types using validation.
            try
            {
                // Runs once, before the class is first used. If reading the list throws, the error
                // is logged and the list stays null, and ValidateXMLFormat then validates every
                // data type.
                LegacyUncheckedDataTypes = NoahSettings.GetLegacyValidationUncheckedDT();
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error encountered in Noah server open: Noah Core data manager instance constructor!", ex);
            }
        }

        #endregion // private
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public                      NoahDataManagerIF       ( INoahClient noahClient, NoahDataManager noahDataManager )
            : base(noahClient)
        {
            // Only keeps the reference; no store is touched here, so a missing store first shows
            // up when a call reaches one of the properties.
            this.noahDataManager = noahDataManager;
        }

        #endregion // Constructors
        #region IDispose pattern

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 Dispose                 ( )
        {
            // Releases through the base class, then tells the garbage collector that no finalizer
            // needs to run for this object.
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void              InternalDispose         ( bool disposing )
        {
            base.InternalDispose(disposing);
        }

        #endregion // IDispose pattern

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int                  GetNumberOfConnectedNoahClients ()
        {
            // Counts every connection that the ConnectionManager knows, not only connections
            // served by this instance.
            return ConnectionManager.Instance.Connections.Count;
        }

        #region Patient DataBase Interface Methods
        
        /// <summary>
        /// This and the other one-line members hand their arguments unchanged to the loaded
        /// database through Call, callContext included. Their only added behavior is the logging of
        /// a failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient              GetPatient              ( int patientID, object callContext )
        {
            return Call(db => db.GetPatient(patientID, callContext));
        }


        #endregion // Patient DataBase Interface Methods
        #region PatientSetup DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[]               GetPatientSetup         ( int patientID, int moduleID, object callContext )
        {
            // Setup data is an opaque byte array stored per patient and module; this layer neither
            // reads nor checks it.
            return Call(db => db.GetPatientSetup(patientID, moduleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeletePatientSetup      ( int patientID, int moduleID, object callContext )
        {
            Call(db => db.DeletePatientSetup(patientID, moduleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PatientSetup[]       GetPatientSetupForCompanyModules( int moduleId, object callContext )
        {
            return Call(db => db.GetPatientSetupForCompanyModules(moduleId, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PatientSetup[]       GetPatientsSetup        ( int patientId, int moduleId, object callContext )
        {
            return Call(db => db.GetPatientsSetup(patientId, moduleId, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutPatientSetup         ( int patientID, int moduleID, byte[] setupData, object callContext )
        {
            Call(db => db.PutPatientSetup(patientID, moduleID, setupData, callContext));
        }

        #endregion // PatientSetup DataBase Interface Methods
        #region User DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public User                 GetUser                 ( int id, object callContext )
        {
            return Call(db => db.GetUser(id, callContext));
        }

        #endregion // User DataBase Interface Methods
        #region UserSetup DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool                 ValidateLogin           ( string LoginName, object Password, out int UserID, object callContext )
        {
            try
            {
                // Calls the database directly, because a lambda cannot capture the out parameter
                // UserID. The try/catch repeats the log-and-rethrow of Call.
                return Database.ValidateLogin(LoginName, Password, out UserID, callContext);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[]               GetUserSetup            ( int userID, int moduleID, object callContext )
        {
            return Call(db => db.GetUserSetup(userID, moduleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteUserSetup         ( int userID, int moduleID, object callContext )
        {
            Call(db => db.DeleteUserSetup(userID, moduleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutUserSetup            ( int userID, int moduleID, byte[] setupData, object callContext )
        {
            Call(db => db.PutUserSetup(userID, moduleID, setupData, callContext));
        }
        #endregion // UserSetup DataBase Interface Methods
        #region DbManagedAssm Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string               GetDbManagedAssemblyName()
        {
            // The simple name, without version or culture, of the assembly that defines the
            // runtime type of the loaded database, that is, of the plug-in in use.
            return Database.GetType().Assembly.GetName().Name;
        }

        #endregion // DbManagedAssm Interface Methods
        #region SchemaVerify methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateXMLAudiogramFormat(byte[] data, ref string resultString)
        {
            // Goes through the same legacy-list check as any other type, so if code 621 is on that
            // list the data passes unchecked.
            return ValidateXMLFormat(data, AudiogramDataTypeCode, 0, ref resultString);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateXMLFormat(byte[] data, short dataTypeCode, short dataFmtStd, ref string resultString)
        {
            // A listed type returns true with an empty resultString and no parsing. Any other
            // type, and every type when the list could not be loaded, is checked against the
            // schemas, and resultString then receives the collected errors.
            if (LegacyUncheckedDataTypes != null && LegacyUncheckedDataTypes.Contains(dataTypeCode))
            {
                resultString = "";
                return true;
            }
            return ValidateXml(data, out resultString);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutValidationFiles( byte[] ba )
        {
            // The validation files come as a zip archive; they are unpacked into the server's data folder.
            using (var archive = new ZipArchive(new MemoryStream(ba)))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Directory entries have an empty Name; skipping them leaves only files.
                    if (entry.Name != "")
                    {
                        // Only the entry's file name is used, so folders inside the archive are
                        // flattened into the data folder. A file of the same name is overwritten,
                        // and the next ValidateXml call picks up the new schemas.
                        entry.ExtractToFile(Path.Combine(ConfigFile.Values.DataFolder, entry.Name), true);
                    }
                }
            }
        }

        #endregion // SchemaVerify methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckIfPublicBlobXmlDataValid(byte[] publicData)
        {
            string result;
            // Throws instead of returning, with every collected validation message appended to the
            // exception text.
            if (!ValidateXml(publicData, out result))
            {
                throw new ArgumentException("The public data is not valid XML: " + result);
            }
        }

        /// <summary>
        /// A result of 0 from ConvertionToXMLExists means no XML conversion for the data type.
        /// Example: stored format 1 with XML format 4 converts the bytes from 1 to 4 and reports 4
        /// in newDataFmt. An XML format of 0, or of 1 itself, returns publicData unchanged and
        /// reports 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ConverToXMLIfNeeded(int moduleID, short dataType, short dataFmt, byte[] publicData, out short newDataFmt)
        {
            short xmlFmt = CoreHelper.ServerActionConverter.ConvertionToXMLExists(dataType);
            if (xmlFmt == 0 || xmlFmt == dataFmt)
            {
                newDataFmt = dataFmt;
                return publicData;
            }
            newDataFmt = xmlFmt;
            return CoreHelper.ServerActionConverter.Convert(dataType, dataFmt, xmlFmt, publicData);
        }

        #region Action DataBase Interface Methods
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutAction               ( opType ot, ref Action action, byte[] publicData, byte[] privateData, FastView fastView, object callContext )
        {
            // Set before the write so that the database layer, running on this same thread, can
            // read it. ThreadStatic keeps puts running on other threads from seeing this
            // operation.
            PutOperation = ot;
            try
            {
                // Called directly, because a lambda cannot capture ref action; the action comes
                // back through ref with any changes the database made. No event is queued here.
                Database.PutAction(ref action, publicData, privateData, fastView, callContext);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
            finally
            {
                // Cleared in finally so that a later call on the same thread, after success or
                // failure, does not see this operation.
                PutOperation = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 ArchiveAction           ( int actionId, object callContext )
        {
            // The event is queued only after the archive succeeds; if Call throws, the exception
            // leaves the method and no client is told.
            Call(db => db.ArchiveAction(actionId, callContext));
            NotifyAllClients(new NotifyEventArgs(EventType.ActionUpdated) { ActionID = actionId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteAction            ( int actionID, int DataTypeCode, object callContext )
        {
            Call(db => db.DeleteAction(actionID, callContext));
            // The caller's DataTypeCode travels only in the event, since the database call does
            // not receive it. The two zeros fill the event's remaining constructor arguments.
            NotifyAllClients(new NotifyEventArgs(EventType.ActionDeleted, DataTypeCode, 0, 0) { ActionID = actionID });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteArchivedActions   ( int actionId, object callContext )
        {
            Call(db => db.DeleteArchivedActions(actionId, callContext));
            // Reported as ActionDeleted for the given actionId, with no data type code.
            NotifyAllClients(new NotifyEventArgs(EventType.ActionDeleted) { ActionID = actionId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutSession              ( ref Session session, object callContext )
        {
            try
            {
                // Direct call because of ref session, with the same log-and-rethrow as Call.
                Database.PutSession(ref session, callContext);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
            // PatientId and Id are read after the ref call returns, so clients get whatever ID the
            // database left in the session.
            NotifyAllClients(new NotifyEventArgs(EventType.SessionAdded) { PatientID = session.PatientId, SessionID = session.Id });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 GetActionData           ( int actionID, out byte[] publicData, out byte[] privateData, object callContext )
        {
            // Calls the database directly because of the out parameters, and has no try/catch, so
            // a failure reaches the caller without the log entry from HandleException.
            Database.GetActionData(actionID, out publicData, out privateData, callContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 GetFastView             ( int actionID, out FastView fastView, object callContext )
        {
            // Same direct call without logging as GetActionData, for the out fastView.
            Database.GetFastView(actionID, out fastView, callContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteFastView          ( int actionID, object callContext )
        {
            Call(db => db.DeleteFastView(actionID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session              GetSession              ( int sessionID, object callContext )
        {
            return Call(db => db.GetSession(sessionID, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session[]            GetSessions             ( int patientID, object callContext )
        {
            return Call(db => db.GetSessions(patientID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteSession           ( int sessionID, object callContext )
        {
            Call(db => db.DeleteSession(sessionID, callContext));
            // Only the session ID is set in the event; a deleted session's patient is not looked
            // up.
            NotifyAllClients(new NotifyEventArgs(EventType.SessionDeleted) { SessionID = sessionID });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[]             GetActions              ( int sessionID, object callContext )
        {
            return Call(db => db.GetActions(sessionID, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetActionReferences     ( int actionID, object callContext )
        {
            return Call(db => db.GetActionReferences(actionID, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteActionReferences  ( int actionID, object callContext )
        {
            Call(db => db.DeleteActionReferences(actionID, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutActionReferences     ( int actionID, int[] actionReferences, object callContext )
        {
            // The reference array is passed as given, so a null or empty array reaches the
            // database unchanged.
            Call(db => db.PutActionReferences(actionID, actionReferences, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int                  GetActionCollectionCount ( int moduleID, object callContext )
        {
            return Call(db => db.GetActionCollectionCount(moduleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[]             GetActionCollection     ( int moduleID, object callContext )
        {
            return Call(db => db.GetActionCollection(moduleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetArchivedActionsCount(int actionId, object callContext)
        {
            return Call(db => db.GetArchivedActionsCount(actionId, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[]             GetArchivedActions      ( int actionId, object callContext )
        {
            return Call(db => db.GetArchivedActions(actionId, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient              PutPatient              ( Patient patient, object callContext )
        {
            // The database layer reports the write.
            return Call(db => db.PutPatient(patient, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeletePatient           ( int patientId, object callContext )
        {
            Call(db => db.DeletePatient(patientId, callContext));
            // Queued only when the delete succeeds; the event carries just the patient ID.
            NotifyAllClients(new NotifyEventArgs(EventType.PatientDeleted) { PatientID = patientId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient[]            QueryPatient            ( Patient queryPatient, object callContext )
        {
            // total starts null, and GetPatients may set it through ref. Only the patients are
            // returned here. The count method below uses 1 and 1 where this one uses 1 and
            // int.MaxValue.
            int? total = null;
            return Call(db => db.GetPatients(QueryText(queryPatient), 1, int.MaxValue, ref total, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int                  QueryPatientCount       ( Patient queryPatient, object callContext )
        {
            int? total = null;
            Patient[] page = Call(db => db.GetPatients(QueryText(queryPatient), 1, 1, ref total, callContext));
            // A total set by the database wins. Otherwise the count falls back to the page length,
            // or 0 for a null page. Example: total left null with one patient returned gives 1;
            // total set to 40 gives 40.
            return total ?? (page == null ? 0 : page.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetUnBoundActionIDs     ( DateTime startDate, DateTime endDate, object callContext )
        {
            // The two dates are passed unchanged; any checking of the range is left to the
            // unbound-action store.
            return CallUnBound(db => db.GetUnBoundActionIDs(startDate, endDate, callContext));
        }

        #endregion // Action DataBase Interface Methods
        // NDM interfaces

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnBoundAction        GetUnBoundAction        ( int ActionID, object callContext )
        {
            return CallUnBound(db => db.GetUnBoundAction(ActionID, callContext));
        }

        /// <summary>
        /// The system-command handler also gets the configuration database and
        /// NotifySystemNotification as its callback, so its events reach every connection. In the
        /// other branch the database's return value is assigned over the wrapper, replacing
        /// anything the database set through ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 HandleNoahDataObjectWrapper( ref object noahDataObjectWrapper )
        {
            // A system command is answered by the system-command handler, any other request by the
            // database layer; the answer replaces the request.
            if (noahDataObjectWrapper is NoahSystemCS_SharedLib.Noah4SystemCommand)
                NoahSystemCS.NoahSystemCommandHandler.Handle(Database, NoahEngineDataManager.Instance.NoahCfgDatabase, noahClient.CallContext, ref noahDataObjectWrapper, NotifySystemNotification);
            else
                noahDataObjectWrapper = Database.HandleNoahDataObjectWrapper(ref noahDataObjectWrapper);
        }

        // A system command's notification, for every client; the notification itself in Param4.
        internal static void NotifySystemNotification(NoahSystemCS_SharedLib.Noah4Notification n)
        {
            // Only the three patient notification types keep their own event type; any other value
            // becomes ConfigurationChanged. For example, PatientDeleted maps to
            // EventType.PatientDeleted, while any other value arrives with the notification in
            // Param4.
            EventType type = n.NotificationType == NoahSystemCS_SharedLib.Noah4NotificationTypeEnum.PatientAdded ? EventType.PatientAdded
                : n.NotificationType == NoahSystemCS_SharedLib.Noah4NotificationTypeEnum.PatientUpdated ? EventType.PatientUpdated
                : n.NotificationType == NoahSystemCS_SharedLib.Noah4NotificationTypeEnum.PatientDeleted ? EventType.PatientDeleted : EventType.ConfigurationChanged;
            NotifyAll(new NotifyEventArgs(type) { PatientID = n.PatientID, UserID = n.UserID, SessionID = n.SessionID, ActionID = n.ActionID, Param4 = n });
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutUnBoundAction        ( opType ot, ref UnBoundAction action, byte[] publicData, byte[] privateData, object callContext )
        {
            try
            {
                // Direct call because of ref action, with the log-and-rethrow of Call.
                UnBoundDatabase.PutUnBoundAction(ref action, publicData, privateData, callContext);
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
            // opADD gives UnBoundActionAdded, and any other opType gives UnBoundActionUpdated. ID
            // and ModuleID are read after the ref call, so an ID set by the store is included.
            NotifyAllClients(new NotifyEventArgs(ot == opType.opADD ? EventType.UnBoundActionAdded : EventType.UnBoundActionUpdated) { ActionID = action.ID, ModuleID = action.ModuleID });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 ArchiveUnBoundAction    ( int actionId, object callContext )
        {
            CallUnBound(db => db.ArchiveUnBoundAction(actionId, callContext));
            // Queued only after the archive succeeds, as UnBoundActionUpdated with just the ID.
            NotifyAllClients(new NotifyEventArgs(EventType.UnBoundActionUpdated) { ActionID = actionId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 GetUnBoundActionData    ( int actionID, out byte[] publicData, out byte[] privateData, object callContext )
        {
            // Direct call without logging, because of the out parameters.
            UnBoundDatabase.GetUnBoundActionData(actionID, out publicData, out privateData, callContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteUnBoundAction     ( int actionID, int DataTypeCode, object callContext )
        {
            CallUnBound(db => db.DeleteUnBoundAction(actionID, callContext));
            // As in DeleteAction, the caller's DataTypeCode goes only into the event.
            NotifyAllClients(new NotifyEventArgs(EventType.UnBoundActionDeleted, DataTypeCode, 0, 0) { ActionID = actionID });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteArchivedUnBoundActions( int actionId, object callContext )
        {
            CallUnBound(db => db.DeleteArchivedUnBoundActions(actionId, callContext));
            NotifyAllClients(new NotifyEventArgs(EventType.UnBoundActionDeleted) { ActionID = actionId });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetUnBoundActionReferences ( int actionID, object callContext )
        {
            return CallUnBound(db => db.GetUnBoundActionReferences(actionID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutUnBoundActionReferences ( int actionID, int[] actionReferences, object callContext )
        {
            CallUnBound(db => db.PutUnBoundActionReferences(actionID, actionReferences, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteUnBoundActionReferences ( int actionID, object callContext )
        {
            CallUnBound(db => db.DeleteUnBoundActionReferences(actionID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 SetPreference           ( int id, byte[] preference, bool bAllowUpdate, object callContext )
        {
            Call(db => db.SetPreference(id, preference, bAllowUpdate, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[]               GetPreference           ( int id, object callContext )
        {
            return Call(db => db.GetPreference(id, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object               DataAcessNoLogin        ( object obj )
        {
            // No call context is passed for this request; the object is handed over as received.
            return Call(db => db.DataAccessNoLogin(obj));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action               GetAction( int actionID, object callContext )
        {
            return Call(db => db.GetAction(actionID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastView             GetFastView( int actionID, object callContext )
        {
            FastView fastView;
            // Reuses the out overload, so it has the same unlogged direct call; whatever fastView
            // the database sets, null included, is returned as it is.
            GetFastView(actionID, out fastView, callContext);
            return fastView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnBoundAction[]      GetUnBoundActions( int[] actionIDs, object callContext )
        {
            return CallUnBound(db => db.GetUnBoundActions(actionIDs, callContext));
        }

        #region PatientIdentification DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeletePatientIdentification ( int patientID, int manufactureID, string identification, object callContext )
        {
            Call(db => db.DeletePatientIdentification(patientID, manufactureID, identification, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetPatientFromIdentification ( string identification, int manufactureID, object callContext )
        {
            return Call(db => db.GetPatientFromIdentification(identification, manufactureID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutPatientIdentification    ( int patientID, int manufactureID, string identification, object callContext )
        {
            Call(db => db.PutPatientIdentification(patientID, manufactureID, identification, callContext));
        }

        #endregion // PatientIdentification DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetArchivedUnBoundActionsCount(int actionId, object callContext)
        {
            return CallUnBound(db => db.GetArchivedUnBoundActionsCount(actionId, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnBoundAction[]      GetArchivedUnBoundActions( int actionId, object callContext )
        {
            return CallUnBound(db => db.GetArchivedUnBoundActions(actionId, callContext));
        }

        #region HIPAA Log Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 HIPAALogAddRec          (HIPAALogRec hlr, object callContext )
        {
            CallLog(log => log.HIPAALogAddRec(hlr, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<HIPAALogRec>    HIPAALogRetrieveRecs    (ref Object ObjNextRec, DateTime StartDT, DateTime StopDT, object callContext )
        {
            // Direct call, because ObjNextRec is passed by ref and a lambda cannot capture it. The
            // log sets it for the caller, and a failure is not logged here.
            return noahDataManager.HIPAALog.HIPAALogRetrieveRecs(ref ObjNextRec, StartDT, StopDT, callContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<HIPAALogRec>    HIPAALogRetrieveArchivedRecords(ref Object ObjNextRec, DateTime StartDT, DateTime StopDT, string archiveFile, object callContext )
        {
            // Same direct, unlogged ref call as above, with the archive file added.
            return noahDataManager.HIPAALog.HIPAALogRetrieveArchivedRecords(ref ObjNextRec, StartDT, StopDT, archiveFile, callContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long                 HIPAALogSize            ()
        {
            // Goes through CallLog, so a failure is logged and rethrown like any other HIPAA log
            // call.
            return CallLog(log => log.HIPAALogSize());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string               HIPAALogGetArchivedPath (object callContext)
        {
            return CallLog(log => log.HIPAALogGetArchivedPath(callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HIPAALogSaveArchivedPath(string path, object callContext)
        {
            return CallLog(log => log.HIPAALogSaveArchivedPath(path, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] HIPAALogGetArchivedFiles(object callContext)
        {
            return CallLog(log => log.HIPAALogGetArchivedFiles(callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext)
        {
            return CallLog(log => log.HIPAALogArchiveRecords(priorToDate, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext)
        {
            return CallLog(log => log.HIPAALogDeleteRecords(priorToDate, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object HIPAALogBackupActivityLog(string backupPath, object callContext)
        {
            return CallLog(log => log.HIPAALogBackupActivityLog(backupPath, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object HIPAALogRestoreActivityLog(string backupPath, object callContext)
        {
            return CallLog(log => log.HIPAALogRestoreActivityLog(backupPath, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext)
        {
            return CallLog(log => log.HIPAALogGetCapabilties(callContext));
        }

        #endregion

        // Manufacturer Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManufacturerSetup[]  GetManufacturerSetup    ( int manufacturerid, string[]  keys, object callContext )
        {
            return Call(db => db.GetManufacturerSetup(manufacturerid, keys, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[]             GetManufacturerSetupKeys( int manufacturerid, object callContext )
        {
            return Call(db => db.GetManufacturerSetupKeys(manufacturerid, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutManufacturerSetup    ( ManufacturerSetup[] setupdata, object callContext )
        {
            Call(db => db.PutManufacturerSetup(setupdata, callContext));
        }

        // Patient Companion Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string              FormatPermissionIDs     ( int[] PermissionIDs)
        {
            // Example: { 3, 7 } gives "3, 7", and null gives "".
            return Convert2String(PermissionIDs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutMobileAppPermissions ( int ModuleID, int[] PermissionIDs, object callContext )
        {
            // Logged before the write, so the attempt shows in the debug log even when the write
            // then fails.
            logger.DebugFormat("PutMobileAppPermissions {0}: {1}", ModuleID, FormatPermissionIDs(PermissionIDs));
            Call(db => db.PutMobileAppPermissions(ModuleID, PermissionIDs, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetMobileAppPermissions ( int ModuleID, object callContext )
        {
            return Call(db => db.GetMobileAppPermissions(ModuleID, callContext));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DelMobileAppPermissions ( int ModuleID, int[] PermissionIDs, object callContext )
        {
            logger.DebugFormat("DelMobileAppPermissions {0}: {1}", ModuleID, FormatPermissionIDs(PermissionIDs));
            Call(db => db.DelMobileAppPermissions(ModuleID, PermissionIDs, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string              FormatAppPermissions    ( AppPermission[] appPermissions )
        {
            return Convert2String(AppPermissionsToIntArray(appPermissions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutAppPermissions       ( AppPermission[] appPermissions, object callContext )
        {
            logger.DebugFormat("PutAppPermissions: {0}", FormatAppPermissions(appPermissions));
            Call(db => db.PutAppPermissions(appPermissions, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPermission[]      GetAppPermissions       ( object callContext )
        {
            return Call(db => db.GetAppPermissions(callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DelAppPermissions       ( AppPermission[] appPermissions, object callContext )
        {
            logger.DebugFormat("DelAppPermissions: {0}", FormatAppPermissions(appPermissions));
            Call(db => db.DelAppPermissions(appPermissions, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int[]               AppPermissionsToIntArray( AppPermission[] appPermissions )
        {
            // Keeps each permission's PermissionID in order. Null stays null, which Convert2String
            // prints as an empty string.
            return appPermissions == null ? null : Array.ConvertAll(appPermissions, p => p.PermissionID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 RegisterMobileApp       ( MobileApp mobileApp, object callContext )
        {
            // The single app is wrapped in an array so that FormatMobileApp can be reused.
            logger.DebugFormat("RegisterMobileApp: {0}", FormatMobileApp(new[] { mobileApp }));
            Call(db => db.RegisterMobileApp(mobileApp, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 UnregisterMobileApp     ( int ModuleID, object callContext )
        {
            Call(db => db.UnregisterMobileApp(ModuleID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string              FormatMobileApp         ( MobileApp[] mas )
        {
            // Each app becomes "ModuleID Name Version AcceptState", and the apps are joined by ",
            // ". For example, module 12 named Demo at version 1.0 starts as "12 Demo 1.0 ",
            // followed by its accept state.
            return mas == null ? "" : string.Join(", ", Array.ConvertAll(mas, ma => ma.ModuleID + " " + ma.Name + " " + ma.Version + " " + ma.AcceptState));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobileApp []         GetMobileApps           ( object callContext )
        {
            return Call(db => db.GetMobileApps(callContext));
        }



        // RDS BETA

        [MethodImpl(MethodImplOptions.NoInlining)]
        public User GetUser(string UserName, object callContext)
        {
            return Call(db => db.GetUser(UserName, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutStaticCallContext(string StaticCallContext, object callContext)
        {
            Call(db => db.PutStaticCallContext(StaticCallContext, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutAppAcceptStates(AppAcceptState[] appAccepts, object callContext)
        {
            // An app's accept state is stored with the app; the server then counts its accepted service apps again.
            foreach (MobileApp app in Call(db => db.GetMobileApps(callContext)) ?? new MobileApp[0])
            {
                // Array.Find returns the first accept state with this app's ModuleID, so among
                // duplicates the first wins. Accept states that name no registered app are
                // ignored. A null appAccepts throws ArgumentNullException here once there is at
                // least one app.
                AppAcceptState accept = Array.Find(appAccepts, a => a.ModuleID == app.ModuleID);
                if (accept != null)
                {
                    app.AcceptState = accept.AcceptState;
                    // The new state is stored by registering the whole app again; apps with no
                    // matching entry are not written.
                    Call(db => db.RegisterMobileApp(app, callContext));
                }
            }
            // Runs after the loop even when no app matched or none is registered.
            ServerManager.Instance().SetServiceAppsRegistered();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutServiceAppDataRequirements(Int32 ModuleID, Object callContext, AppDataRequirements appDataRequirements)
        {
            // Kept by the ServerManager instead of being written to the database.
            ServerManager.Instance().PutServiceAppDataRequirements(ModuleID, appDataRequirements);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient GetPatient(Guid patientguid, object callContext)
        {
            return Call(db => db.GetPatient(patientguid, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
            Call(db => db.CreateDashboardAlert(dashboardAlert, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
            Call(db => db.UpdateDashboardAlert(dashboardAlert, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ArchiveDashboardAlert(Guid alertGUID, object callContext)
        {
            // The alert moves to the archived alerts.
            DashboardAlert alert = Call(db => db.RetrieveDashboardAlert(alertGUID, callContext));
            // Copy first, delete last: if creating the archived copy fails, the delete does not
            // run and the alert stays where it was.
            Call(db => db.CreateArchivedDashboardAlert(alert, callContext));
            Call(db => db.DeleteDashboardAlert(alertGUID, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions, object callContext)
        {
            return Call(db => db.GetDashboardAlerts(searchOptions, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[] GetActionIDsFromDashboardGroup(Guid group, object callContext)
        {
            return Call(db => db.GetActionIDsFromDashboardGroup(group, callContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string        Convert2String          ( int[] a )
        {
            // Example: { 1, 2 } gives "1, 2", an empty array gives "", and null gives "".
            return a == null ? "" : string.Join(", ", a);
        }
    }
}
