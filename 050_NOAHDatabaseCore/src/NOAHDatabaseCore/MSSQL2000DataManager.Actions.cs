using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Action = NoahDataObjects.Action;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// Sessions, actions (with their archived copies, references and fast views), unbound actions,
    /// dashboard alerts, apps and permissions. A deleted action stays as a removed row, so the change
    /// feed can report it; archived copies are rows of their own (IsArchived) listed in ActionArchive.
    /// </summary>
    internal partial class MSSQL2000DataManager
    {
        #region Sessions

        private static Session ReadSession(IDataRecord r)
        {
            return new Session { Id = Field<int>(r, "ID"), PatientId = Field<int>(r, "PatientID"), CreateDate = Field<DateTime>(r, "CreateDate") };
        }

        internal object GetSessions(object args)
        {
            return Query("SELECT [ID], [PatientID], [CreateDate] FROM [dbo].[Session] WHERE [PatientID] = @PatientID ORDER BY [CreateDate], [ID]", ReadSession, "@PatientID", ((object[])args)[0]).ToArray();
        }

        internal object GetSession(object args)
        {
            object key = ((object[])args)[0];
            return Found(Query("SELECT [ID], [PatientID], [CreateDate] FROM [dbo].[Session] WHERE [ID] = @ID", ReadSession, "@ID", key), "Session", key);
        }

        internal object PutSession(object args)
        {
            Session session = (Session)((object[])args)[0];
            if (session.Id == 0)
            {
                // A new session is dated as given, else now.
                if (session.CreateDate == DateTime.MinValue)
                    session.CreateDate = DateTime.Now;
                session.Id = Convert.ToInt32(Scalar("INSERT INTO [dbo].[Session] ([PatientID], [CreateDate]) OUTPUT INSERTED.[ID] VALUES (@PatientID, @CreateDate)", "@PatientID", session.PatientId, "@CreateDate", session.CreateDate));
            }
            else if (Execute("UPDATE [dbo].[Session] SET [PatientID] = @PatientID WHERE [ID] = @ID", "@ID", session.Id, "@PatientID", session.PatientId) == 0)
                throw NotFound("Session", session.Id);
            return session;
        }

        internal object DeleteSession(object args)
        {
            int id = (int)((object[])args)[0];
            return Run(t => DeleteSessions(t, "s.[ID] = @ID", id));
        }

        /// <summary>
        /// Deletes the sessions the filter (on s, with @ID) selects, with their actions.
        /// </summary>
        private int DeleteSessions(SqlTransaction t, string sessionFilter, int id)
        {
            string actions = "SELECT a.[ID] FROM [dbo].[Actions] a JOIN [dbo].[Session] s ON s.[ID] = a.[SessionID] WHERE " + sessionFilter;
            Execute(t, "DELETE FROM [dbo].[FastViews] WHERE [ActionID] IN (" + actions + ")", "@ID", id);
            Execute(t, "DELETE FROM [dbo].[ActionReferences] WHERE [ActionID] IN (" + actions + ") OR [Reference] IN (" + actions + ")", "@ID", id);
            Execute(t, "DELETE FROM [dbo].[ActionArchive] WHERE [OriginalActionId] IN (" + actions + ")", "@ID", id);
            Execute(t, "DELETE FROM [dbo].[Actions] WHERE [ID] IN (" + actions + ")", "@ID", id);
            return Execute(t, "DELETE s FROM [dbo].[Session] s WHERE " + sessionFilter, "@ID", id);
        }

        internal int[] GetSessionsFinger()
        {
            return Ids(Query("SELECT [ID] FROM [dbo].[Session] ORDER BY [ID]", ReadId));
        }

        #endregion

        #region Actions

        private const string ActionColumns = "a.[ID], a.[SessionID], s.[PatientID], a.[ModuleID], a.[UserID], a.[DevTypeCode], a.[DataTypeCode], a.[DataFmtCodeStd], a.[DataFmtCodePriv], a.[LastModifiedDate], a.[CreateDate], a.[Description], a.[Removed], a.[Hidden], a.[IsArchived], a.[ActionGUID]";
        private const string ActionData = ", a.[PublicData], a.[PrivateData], a.[CompressedPublicBlob], a.[CompressedPrivateBlob]";
        private const string ActionTables = " FROM [dbo].[Actions] a JOIN [dbo].[Session] s ON s.[ID] = a.[SessionID]";
        private const string CurrentActions = " a.[IsArchived] = 0 AND a.[Removed] = 0";

        private static Action ReadAction(IDataRecord r)
        {
            return new Action
            {
                actionId = Field<int>(r, "ID"), sessionId = Field<int>(r, "SessionID"), patientId = Field<int>(r, "PatientID"), moduleId = Field<int>(r, "ModuleID"),
                userId = Field<int>(r, "UserID"), opcode = Field<int>(r, "DataTypeCode"), deviceType = (short)Field<int>(r, "DevTypeCode"),
                dataFmtStd = (short)Field<int>(r, "DataFmtCodeStd"), dataFmtExt = (short)Field<int>(r, "DataFmtCodePriv"), actionTime = Field<DateTime>(r, "LastModifiedDate"), actionDate = Field<DateTime>(r, "CreateDate"),
                name = Field<string>(r, "Description"), deleted = Field<bool>(r, "Removed"), hidden = Field<bool>(r, "Hidden"), archived = Field<bool>(r, "IsArchived"), actionGuid = Field<Guid>(r, "ActionGUID")
            };
        }

        private static Action ReadActionWithData(IDataRecord r)
        {
            Action action = ReadAction(r);
            action.publicData = ReadBlob(r, "PublicData", "CompressedPublicBlob");
            action.privateData = ReadBlob(r, "PrivateData", "CompressedPrivateBlob");
            return action;
        }

        private static byte[] ReadBlob(IDataRecord r, string column, string compressedColumn)
        {
            byte[] data = Field<byte[]>(r, column);
            return Field<bool>(r, compressedColumn) ? BlobCompression.Unpack(data) : data;
        }

        /// <summary>
        /// An action as the Noah 4 objects carry it.
        /// </summary>
        internal static Noah4Action ToNoah4Action(Action action)
        {
            return new Noah4Action
            {
                ID = action.actionId, SessionID = action.sessionId, UserID = action.userId, ModuleID = action.moduleId, DataTypeCode = (short)action.opcode,
                DeviceType = action.deviceType, DataFmtStd = action.dataFmtStd, DataFmtExt = action.dataFmtExt, ActionGUID = action.actionGuid, Hidden = action.hidden,
                Description = action.name, CreateDate = action.actionDate, LastModifiedDate = action.actionTime, Removed = action.deleted, IsArchived = action.archived,
                PublicBlob = action.publicData, PrivateBlob = action.privateData
            };
        }

        /// <summary>
        /// args: action id (int) or GUID, call context.
        /// </summary>
        internal object GetAction(object args)
        {
            object key = ((object[])args)[0];
            string column = key is Guid ? "a.[ActionGUID]" : "a.[ID]";
            return Found(Query("SELECT " + ActionColumns + ActionTables + " WHERE " + column + " = @Key", ReadAction, "@Key", key), "Action", key);
        }

        /// <summary>
        /// args: session id, call context; or patient id, ActionFilter (by creation time and data
        /// type), call context.
        /// </summary>
        internal object GetActions(object args)
        {
            object[] a = (object[])args;
            List<object> parameters = new List<object> { "@ID", a[0] };
            if (a.Length == 2)
                return Query("SELECT " + ActionColumns + ActionTables + " WHERE a.[SessionID] = @ID AND" + CurrentActions + " ORDER BY a.[CreateDate], a.[ID]", ReadAction, parameters.ToArray()).ToArray();
            ActionFilter filter = (ActionFilter)a[1] ?? new ActionFilter();
            string where = " WHERE s.[PatientID] = @ID AND" + CurrentActions;
            if (filter.StartDateTime.HasValue)
            {
                where += " AND a.[CreateDate] >= @Start";
                parameters.Add("@Start");
                parameters.Add(filter.StartDateTime.Value);
            }
            if (filter.EndDateTime.HasValue)
            {
                where += " AND a.[CreateDate] <= @End";
                parameters.Add("@End");
                parameters.Add(filter.EndDateTime.Value);
            }
            if (filter.DataTypes != null && filter.DataTypes.Length > 0)
                where += " AND " + InList("a.[DataTypeCode]", filter.DataTypes, parameters);
            return Query("SELECT " + ActionColumns + ActionTables + where + " ORDER BY a.[CreateDate], a.[ID]", ReadAction, parameters.ToArray()).ToArray();
        }

        /// <summary>
        /// Returns { public data, private data }.
        /// </summary>
        internal object GetActionData(object args)
        {
            object key = ((object[])args)[0];
            Action action = Found(Query("SELECT " + ActionColumns + ActionData + ActionTables + " WHERE a.[ID] = @ID", ReadActionWithData, "@ID", key), "Action", key);
            return new object[] { action.publicData, action.privateData };
        }

        /// <summary>
        /// args: action, public data, private data, fast view (may be null), call context; a new action
        /// (id 0) is added, else its row is updated. Returns { action as stored }.
        /// </summary>
        internal object PutAction(object args)
        {
            object[] a = (object[])args;
            Action action = (Action)a[0];
            int id = Run(t =>
            {
                if (action.actionId == 0)
                {
                    Noah4Action n = ToNoah4Action(action);
                    n.FastView = (FastView)a[3];
                    return SaveNoah4Action(t, n, (byte[])a[1], (byte[])a[2]);
                }
                if (Execute(t, "UPDATE [dbo].[Actions] SET [SessionID] = @SessionID, [UserID] = @UserID, [ModuleID] = @ModuleID, [DevTypeCode] = @DevTypeCode, [DataTypeCode] = @DataTypeCode, [DataFmtCodeStd] = @DataFmtCodeStd, " +
                    "[DataFmtCodePriv] = @DataFmtCodePriv, [Description] = @Description, [Hidden] = @Hidden, [LastModifiedDate] = @Now, [PublicData] = @PublicData, [PrivateData] = @PrivateData, [CompressedPublicBlob] = 0, [CompressedPrivateBlob] = 0 WHERE [ID] = @ID",
                    "@ID", action.actionId, "@Hidden", action.hidden, "@SessionID", action.sessionId, "@UserID", action.userId, "@ModuleID", action.moduleId, "@DevTypeCode", (int)action.deviceType, "@DataTypeCode", action.opcode,
                    "@DataFmtCodeStd", (int)action.dataFmtStd, "@DataFmtCodePriv", (int)action.dataFmtExt, "@Description", action.name, "@Now", DateTime.Now, "@PublicData", Bin((byte[])a[1]), "@PrivateData", Bin((byte[])a[2])) == 0)
                {
                    throw NotFound("Action", action.actionId);
                }
                if (a[3] != null)
                    PutFastView(t, action.actionId, (FastView)a[3]);
                return action.actionId;
            });
            return new object[] { GetAction(new object[] { id, a[4] }) };
        }

        /// <summary>
        /// Adds the action (ID 0) or writes all its columns; its fast view too when it has one.
        /// Returns its id.
        /// </summary>
        private int SaveNoah4Action(SqlTransaction t, Noah4Action n, byte[] publicData, byte[] privateData)
        {
            DateTime now = DateTime.Now;
            object[] values =
            {
                "@ID", n.ID, "@SessionID", n.SessionID, "@CreateDate", n.CreateDate == DateTime.MinValue ? now : n.CreateDate, "@Now", now, "@UserID", n.UserID,
                "@ModuleID", n.ModuleID, "@DevTypeCode", (int)n.DeviceType, "@DataTypeCode", (int)n.DataTypeCode, "@DataFmtCodeStd", (int)n.DataFmtStd,
                "@DataFmtCodePriv", (int)n.DataFmtExt, "@Description", n.Description, "@PublicData", Bin(publicData), "@PrivateData", Bin(privateData),
                "@Removed", n.Removed, "@Hidden", n.Hidden, "@ActionGroup", n.ActionGroup == DateTime.MinValue ? (object)null : n.ActionGroup, "@IsArchived", n.IsArchived,
                "@ActionGUID", n.ActionGUID == Guid.Empty ? Guid.NewGuid() : n.ActionGUID, "@UserGUID", n.UserGUID == Guid.Empty ? (object)null : n.UserGUID, "@ActionGroupGUID", n.ActionGroupGUID
            };
            int id = n.ID;
            if (id == 0)
            {
                id = Convert.ToInt32(Scalar(t, "INSERT INTO [dbo].[Actions] ([SessionID], [CreateDate], [LastModifiedDate], [UserID], [ModuleID], [DevTypeCode], [DataTypeCode], [DataFmtCodeStd], [DataFmtCodePriv], [Description], [PublicData], [PrivateData], [Removed], [Hidden], [ActionGroup], [IsArchived], [ActionGUID], [UserGUID], [ActionGroupGUID]) OUTPUT INSERTED.[ID] " +
                    "VALUES (@SessionID, @CreateDate, @Now, @UserID, @ModuleID, @DevTypeCode, @DataTypeCode, @DataFmtCodeStd, @DataFmtCodePriv, @Description, @PublicData, @PrivateData, @Removed, @Hidden, @ActionGroup, @IsArchived, @ActionGUID, " +
                    "ISNULL(@UserGUID, (SELECT [UserGUID] FROM [dbo].[Users] WHERE [ID] = @UserID)), @ActionGroupGUID)", values));
            }
            else if (Execute(t, "UPDATE [dbo].[Actions] SET [SessionID] = @SessionID, [LastModifiedDate] = @Now, [UserID] = @UserID, [ModuleID] = @ModuleID, [DevTypeCode] = @DevTypeCode, [DataTypeCode] = @DataTypeCode, [DataFmtCodeStd] = @DataFmtCodeStd, " +
                "[DataFmtCodePriv] = @DataFmtCodePriv, [Description] = @Description, [PublicData] = @PublicData, [PrivateData] = @PrivateData, [CompressedPublicBlob] = 0, [CompressedPrivateBlob] = 0, [Removed] = @Removed, [Hidden] = @Hidden, " +
                "[ActionGroup] = @ActionGroup, [ActionGroupGUID] = @ActionGroupGUID WHERE [ID] = @ID", values) == 0)
            {
                throw NotFound("Action", id);
            }
            if (n.FastView != null)
                PutFastView(t, id, n.FastView);
            return id;
        }

        internal Noah4Action PutNoah4Action(Noah4Action action)
        {
            action.ID = Run(t => SaveNoah4Action(t, action, action.PublicBlob, action.PrivateBlob));
            return action;
        }

        /// <summary>
        /// Keeps a copy of the action as it is now (IsArchived).
        /// </summary>
        internal object ArchiveAction(object args)
        {
            object key = ((object[])args)[0];
            return Run(t =>
            {
                object copy = Scalar(t, "INSERT INTO [dbo].[Actions] ([SessionID], [CreateDate], [LastModifiedDate], [UserID], [ModuleID], [DevTypeCode], [DataTypeCode], [DataFmtCodeStd], [DataFmtCodePriv], [Description], [PublicData], [PrivateData], [Removed], [Hidden], [ActionGroup], [IsArchived], [CompressedPublicBlob], [CompressedPrivateBlob], [ActionGUID], [UserGUID], [ActionGroupGUID]) OUTPUT INSERTED.[ID] " +
                    "SELECT [SessionID], [CreateDate], [LastModifiedDate], [UserID], [ModuleID], [DevTypeCode], [DataTypeCode], [DataFmtCodeStd], [DataFmtCodePriv], [Description], [PublicData], [PrivateData], [Removed], [Hidden], [ActionGroup], 1, [CompressedPublicBlob], [CompressedPrivateBlob], NEWID(), [UserGUID], [ActionGroupGUID] FROM [dbo].[Actions] WHERE [ID] = @ID AND [IsArchived] = 0", "@ID", key);
                if (copy == null)
                    throw NotFound("Action", key);
                return Execute(t, "INSERT INTO [dbo].[ActionArchive] ([OriginalActionId], [ModifiedActionId]) VALUES (@ID, @Copy)", "@ID", key, "@Copy", copy);
            });
        }

        internal object DeleteAction(object args)
        {
            object key = ((object[])args)[0];
            if (Execute("UPDATE [dbo].[Actions] SET [Removed] = 1, [LastModifiedDate] = @Now WHERE [ID] = @ID", "@ID", key, "@Now", DateTime.Now) == 0)
                throw NotFound("Action", key);
            return null;
        }

        internal object DeleteArchivedActions(object args)
        {
            object key = ((object[])args)[0];
            return Run(t =>
            {
                Execute(t, "DELETE FROM [dbo].[Actions] WHERE [ID] IN (SELECT [ModifiedActionId] FROM [dbo].[ActionArchive] WHERE [OriginalActionId] = @ID)", "@ID", key);
                return Execute(t, "DELETE FROM [dbo].[ActionArchive] WHERE [OriginalActionId] = @ID", "@ID", key);
            });
        }

        internal object GetArchivedActionsCount(object args)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [dbo].[ActionArchive] WHERE [OriginalActionId] = @ID", "@ID", ((object[])args)[0]));
        }

        internal object GetArchivedActions(object args)
        {
            return Query("SELECT " + ActionColumns + ActionTables + " JOIN [dbo].[ActionArchive] x ON x.[ModifiedActionId] = a.[ID] WHERE x.[OriginalActionId] = @ID ORDER BY a.[ID]", ReadAction, "@ID", ((object[])args)[0]).ToArray();
        }

        internal object GetActionCollectionCount(object args)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [dbo].[Actions] a WHERE a.[ModuleID] = @ModuleID AND" + CurrentActions, "@ModuleID", ((object[])args)[0]));
        }

        internal object GetActionCollection(object args)
        {
            return Query("SELECT " + ActionColumns + ActionTables + " WHERE a.[ModuleID] = @ModuleID AND" + CurrentActions + " ORDER BY a.[ID]", ReadAction, "@ModuleID", ((object[])args)[0]).ToArray();
        }

        /// <summary>
        /// Actions changed after the time, removed ones included, with their data.
        /// </summary>
        internal Action[] GetActionsAfter(DateTime time)
        {
            return Query("SELECT " + ActionColumns + ActionData + ActionTables + " WHERE a.[LastModifiedDate] > @Time AND a.[IsArchived] = 0 ORDER BY a.[LastModifiedDate], a.[ID]", ReadActionWithData, "@Time", time).ToArray();
        }

        internal int[] GetActionsFinger()
        {
            return Ids(Query("SELECT a.[ID] FROM [dbo].[Actions] a WHERE" + CurrentActions + " ORDER BY a.[ID]", ReadId));
        }

        /// <summary>
        /// Actions changed in the time range (end null: now), of the data types when given, a page of
        /// them with their patients.
        /// </summary>
        internal object GetUpdatedActions(int page, int pageSize, DateTime startDateTime, DateTime? endDateTime, int[] dataTypes, object callContext)
        {
            List<object> parameters = new List<object> { "@Start", startDateTime, "@End", endDateTime ?? DateTime.Now };
            string where = " WHERE a.[IsArchived] = 0 AND a.[LastModifiedDate] >= @Start AND a.[LastModifiedDate] <= @End";
            if (dataTypes != null && dataTypes.Length > 0)
                where += " AND " + InList("a.[DataTypeCode]", dataTypes, parameters);
            string sql = "SELECT " + ActionColumns + ActionTables + where + " ORDER BY a.[LastModifiedDate], a.[ID]" + Paging(page, pageSize, parameters);
            return Query(sql, r => new ActionEx { PatientID = Field<int>(r, "PatientID"), Action = ReadAction(r) }, parameters.ToArray()).ToArray();
        }

        #endregion

        #region References and fast views

        internal object GetActionReferences(object args)
        {
            return Ids(Query("SELECT [Reference] FROM [dbo].[ActionReferences] WHERE [ActionID] = @ID ORDER BY [Reference]", ReadId, "@ID", ((object[])args)[0]));
        }

        internal object ActionReferencedBy(object args)
        {
            return Ids(Query("SELECT [ActionID] FROM [dbo].[ActionReferences] WHERE [Reference] = @ID ORDER BY [ActionID]", ReadId, "@ID", ((object[])args)[0]));
        }

        internal object DeleteActionReferences(object args)
        {
            return Execute("DELETE FROM [dbo].[ActionReferences] WHERE [ActionID] = @ID", "@ID", ((object[])args)[0]);
        }

        /// <summary>
        /// The references replace those the action had.
        /// </summary>
        internal object PutActionReferences(object args)
        {
            object[] a = (object[])args;
            return Run(t => PutReferences(t, "ActionReferences", (int)a[0], (int[])a[1]));
        }

        private int PutReferences(SqlTransaction t, string table, int actionID, int[] references)
        {
            Execute(t, "DELETE FROM [dbo].[" + table + "] WHERE [ActionID] = @ID", "@ID", actionID);
            foreach (int reference in (references ?? new int[0]).Distinct())
                Execute(t, "INSERT INTO [dbo].[" + table + "] ([ActionID], [Reference]) VALUES (@ID, @Reference)", "@ID", actionID, "@Reference", reference);
            return actionID;
        }

        internal object GetFastView(object args)
        {
            return Query("SELECT [CreateDate], [LastModifiedDate], [Format], [Version], [Data] FROM [dbo].[FastViews] WHERE [ActionID] = @ID", r => new FastView
            {
                CreateDate = Field<DateTime>(r, "CreateDate"), LastModifiedDate = Field<DateTime>(r, "LastModifiedDate"), Format = (FastView.DataFormat)Field<int>(r, "Format"),
                Version = Field<int>(r, "Version"), Data = Field<byte[]>(r, "Data")
            }, "@ID", ((object[])args)[0]).FirstOrDefault();
        }

        internal object DeleteFastView(object args)
        {
            return Execute("DELETE FROM [dbo].[FastViews] WHERE [ActionID] = @ID", "@ID", ((object[])args)[0]);
        }

        internal void PutFastView(int actionID, FastView fastView)
        {
            Run(t => PutFastView(t, actionID, fastView));
        }

        private int PutFastView(SqlTransaction t, int actionID, FastView fastView)
        {
            return Execute(t, "UPDATE [dbo].[FastViews] SET [LastModifiedDate] = @Now, [Format] = @Format, [Version] = @Version, [Data] = @Data WHERE [ActionID] = @ID; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[FastViews] ([ActionID], [CreateDate], [LastModifiedDate], [Format], [Version], [Data]) VALUES (@ID, @Now, @Now, @Format, @Version, @Data)",
                "@ID", actionID, "@Now", DateTime.Now, "@Format", (int)fastView.Format, "@Version", fastView.Version, "@Data", Bin(fastView.Data));
        }

        #endregion

        #region Unbound actions

        private const string UnBoundColumns = "u.[ID], u.[VersionNo], u.[CreateDate], u.[LastModifiedDate], u.[UserID], usr.[Initials], u.[ModuleID], u.[DevTypeCode], u.[DataTypeCode], u.[DataFmtCodeStd], u.[DataFmtCodePriv], u.[Description], u.[Removed], u.[Hidden], u.[ActionGroup], u.[ActionGUID], u.[UserGUID], u.[ActionGroupGUID]";

        private static UnBoundAction ReadUnBoundAction(IDataRecord r)
        {
            return new UnBoundAction
            {
                ID = Field<int>(r, "ID"), VersionNo = Field<int>(r, "VersionNo"), CreateDate = Field<DateTime>(r, "CreateDate"), LastModifiedDate = Field<DateTime>(r, "LastModifiedDate"),
                UserID = Field<int>(r, "UserID"), UserInitials = Field<string>(r, "Initials"), ModuleID = Field<int>(r, "ModuleID"), DeviceType = (short)Field<int>(r, "DevTypeCode"),
                DataTypeCode = (short)Field<int>(r, "DataTypeCode"), DataFmtStd = (short)Field<int>(r, "DataFmtCodeStd"), DataFmtExt = (short)Field<int>(r, "DataFmtCodePriv"),
                Description = Field<string>(r, "Description"), Removed = Field<bool>(r, "Removed"), Hidden = Field<bool>(r, "Hidden"), ActionGroup = Field<DateTime>(r, "ActionGroup"),
                ActionGUID = Field<Guid>(r, "ActionGUID"), UserGUID = Field<Guid>(r, "UserGUID"), ActionGroupGUID = Field<Guid?>(r, "ActionGroupGUID")
            };
        }

        private static string UnBoundFrom(string table)
        {
            return " FROM [dbo].[" + table + "] u LEFT JOIN [dbo].[Users] usr ON usr.[ID] = u.[UserID]";
        }

        /// <summary>
        /// args: start, end, call context; the unbound actions made in the range.
        /// </summary>
        internal object GetUnBoundActionIDs(object args)
        {
            object[] a = (object[])args;
            return Ids(Query("SELECT [ID] FROM [dbo].[UnboundActions] WHERE [Removed] = 0 AND [CreateDate] >= @Start AND [CreateDate] <= @End ORDER BY [ID]", ReadId, "@Start", a[0], "@End", a[1]));
        }

        internal object GetUnBoundAction(object args)
        {
            object key = ((object[])args)[0];
            return Found(Query("SELECT " + UnBoundColumns + UnBoundFrom("UnboundActions") + " WHERE u.[ID] = @ID", ReadUnBoundAction, "@ID", key), "Unbound action", key);
        }

        internal object GetUnBoundActions(object args)
        {
            object[] a = (object[])args;
            return ((int[])a[0]).Select(id => (UnBoundAction)GetUnBoundAction(new object[] { id, a[1] })).ToArray();
        }

        /// <summary>
        /// args: unbound action, public data, private data, call context; a new one (ID 0) is added,
        /// else it is written as its next version. Returns { action as stored }.
        /// </summary>
        internal object PutUnBoundAction(object args)
        {
            object[] a = (object[])args;
            UnBoundAction u = (UnBoundAction)a[0];
            object[] values =
            {
                "@ID", u.ID, "@Now", DateTime.Now, "@UserID", u.UserID, "@ModuleID", u.ModuleID, "@DevTypeCode", (int)u.DeviceType, "@DataTypeCode", (int)u.DataTypeCode,
                "@DataFmtCodeStd", (int)u.DataFmtStd, "@DataFmtCodePriv", (int)u.DataFmtExt, "@Description", u.Description, "@PublicData", Bin((byte[])a[1]), "@PrivateData", Bin((byte[])a[2]),
                "@Removed", u.Removed, "@Hidden", u.Hidden, "@ActionGroup", u.ActionGroup == DateTime.MinValue ? (object)null : u.ActionGroup,
                "@ActionGUID", u.ActionGUID == Guid.Empty ? Guid.NewGuid() : u.ActionGUID, "@UserGUID", u.UserGUID == Guid.Empty ? (object)null : u.UserGUID, "@ActionGroupGUID", u.ActionGroupGUID
            };
            int id = u.ID;
            if (id == 0)
            {
                id = Convert.ToInt32(Scalar("INSERT INTO [dbo].[UnboundActions] ([VersionNo], [CreateDate], [LastModifiedDate], [UserID], [ModuleID], [DevTypeCode], [DataTypeCode], [DataFmtCodeStd], [DataFmtCodePriv], [Description], [PublicData], [PrivateData], [Removed], [Hidden], [ActionGroup], [ActionGUID], [UserGUID], [ActionGroupGUID]) OUTPUT INSERTED.[ID] " +
                    "VALUES (1, @Now, @Now, @UserID, @ModuleID, @DevTypeCode, @DataTypeCode, @DataFmtCodeStd, @DataFmtCodePriv, @Description, @PublicData, @PrivateData, @Removed, @Hidden, @ActionGroup, @ActionGUID, " +
                    "ISNULL(@UserGUID, (SELECT [UserGUID] FROM [dbo].[Users] WHERE [ID] = @UserID)), @ActionGroupGUID)", values));
            }
            else if (Execute("UPDATE [dbo].[UnboundActions] SET [VersionNo] = [VersionNo] + 1, [LastModifiedDate] = @Now, [UserID] = @UserID, [ModuleID] = @ModuleID, [DevTypeCode] = @DevTypeCode, [DataTypeCode] = @DataTypeCode, [DataFmtCodeStd] = @DataFmtCodeStd, " +
                "[DataFmtCodePriv] = @DataFmtCodePriv, [Description] = @Description, [PublicData] = @PublicData, [PrivateData] = @PrivateData, [CompressedPublicBlob] = 0, [CompressedPrivateBlob] = 0, [Removed] = @Removed, [Hidden] = @Hidden, " +
                "[ActionGroup] = @ActionGroup, [ActionGroupGUID] = @ActionGroupGUID WHERE [ID] = @ID", values) == 0)
            {
                throw NotFound("Unbound action", id);
            }
            return new object[] { GetUnBoundAction(new object[] { id, a[3] }) };
        }

        /// <summary>
        /// Keeps the current version in UnboundActionArchive.
        /// </summary>
        internal object ArchiveUnBoundAction(object args)
        {
            object key = ((object[])args)[0];
            const string columns = "[ID], [VersionNo], [CreateDate], [LastModifiedDate], [UserID], [ModuleID], [DevTypeCode], [DataTypeCode], [DataFmtCodeStd], [DataFmtCodePriv], [Description], [PublicData], [PrivateData], [Removed], [Hidden], [ActionGroup], [CompressedPublicBlob], [CompressedPrivateBlob], [ActionGUID], [UserGUID], [ActionGroupGUID]";
            return Run(t =>
            {
                if (Scalar(t, "SELECT 1 FROM [dbo].[UnboundActions] WHERE [ID] = @ID", "@ID", key) == null)
                    throw NotFound("Unbound action", key);
                return Execute(t, "INSERT INTO [dbo].[UnboundActionArchive] (" + columns + ") SELECT " + columns + " FROM [dbo].[UnboundActions] u WHERE [ID] = @ID " +
                    "AND NOT EXISTS (SELECT 1 FROM [dbo].[UnboundActionArchive] x WHERE x.[ID] = u.[ID] AND x.[VersionNo] = u.[VersionNo])", "@ID", key);
            });
        }

        internal object GetUnBoundActionData(object args)
        {
            object key = ((object[])args)[0];
            return Found(Query("SELECT [PublicData], [PrivateData], [CompressedPublicBlob], [CompressedPrivateBlob] FROM [dbo].[UnboundActions] WHERE [ID] = @ID",
                r => new object[] { ReadBlob(r, "PublicData", "CompressedPublicBlob"), ReadBlob(r, "PrivateData", "CompressedPrivateBlob") }, "@ID", key), "Unbound action", key);
        }

        internal object DeleteUnBoundAction(object args)
        {
            object key = ((object[])args)[0];
            if (Execute("UPDATE [dbo].[UnboundActions] SET [Removed] = 1, [LastModifiedDate] = @Now WHERE [ID] = @ID", "@ID", key, "@Now", DateTime.Now) == 0)
                throw NotFound("Unbound action", key);
            return null;
        }

        internal object DeleteArchivedUnBoundActions(object args)
        {
            return Execute("DELETE FROM [dbo].[UnboundActionArchive] WHERE [ID] = @ID", "@ID", ((object[])args)[0]);
        }

        internal object GetArchivedUnBoundActionsCount(object args)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [dbo].[UnboundActionArchive] WHERE [ID] = @ID", "@ID", ((object[])args)[0]));
        }

        internal object GetArchivedUnBoundActions(object args)
        {
            return Query("SELECT " + UnBoundColumns + UnBoundFrom("UnboundActionArchive") + " WHERE u.[ID] = @ID ORDER BY u.[VersionNo]", ReadUnBoundAction, "@ID", ((object[])args)[0]).ToArray();
        }

        internal object GetUnBoundActionReferences(object args)
        {
            return Ids(Query("SELECT [Reference] FROM [dbo].[UnboundActionReferences] WHERE [ActionID] = @ID ORDER BY [Reference]", ReadId, "@ID", ((object[])args)[0]));
        }

        internal object PutUnBoundActionReferences(object args)
        {
            object[] a = (object[])args;
            return Run(t => PutReferences(t, "UnboundActionReferences", (int)a[0], (int[])a[1]));
        }

        internal object DeleteUnBoundActionReferences(object args)
        {
            return Execute("DELETE FROM [dbo].[UnboundActionReferences] WHERE [ActionID] = @ID", "@ID", ((object[])args)[0]);
        }

        #endregion

        #region Dashboard alerts

        private const string AlertColumns = "[AlertGUID], [NotificationActionID], [Category], [Description], [PatientGUID], [ActionID], [Url], [ModuleID], [ModuleParameter], [AlertGroup], [AppModuleID], [ReceivedUtc], [LastModifiedUtc], [Priority], [AssigneeUserID], [IsRead], [IconUrl]";
        private const string AlertValues = "@AlertGUID, @NotificationActionID, @Category, @Description, @PatientGUID, @ActionID, @Url, @ModuleID, @ModuleParameter, @AlertGroup, @AppModuleID, @ReceivedUtc, @LastModifiedUtc, @Priority, @AssigneeUserID, @IsRead, @IconUrl";

        private static DashboardAlert ReadAlert(IDataRecord r)
        {
            return new DashboardAlert
            {
                AlertGUID = Field<Guid>(r, "AlertGUID"), NotificationActionID = Field<int?>(r, "NotificationActionID"), Category = Field<string>(r, "Category"), Description = Field<string>(r, "Description"),
                PatientGUID = Field<Guid>(r, "PatientGUID"), ActionID = Field<int?>(r, "ActionID"), Url = Field<string>(r, "Url"), ModuleID = Field<int?>(r, "ModuleID"),
                ModuleParameter = Field<string>(r, "ModuleParameter"), Group = Field<Guid?>(r, "AlertGroup"), AppModuleID = Field<int>(r, "AppModuleID"), ReceivedUtc = Field<DateTime>(r, "ReceivedUtc"),
                LastModifiedUtc = Field<DateTime>(r, "LastModifiedUtc"), Priority = Field<int>(r, "Priority"), AssigneeUserID = Field<int?>(r, "AssigneeUserID"), IsRead = Field<bool>(r, "IsRead"), IconUrl = Field<string>(r, "IconUrl")
            };
        }

        private static object[] AlertParameters(DashboardAlert d)
        {
            return new object[]
            {
                "@AlertGUID", d.AlertGUID, "@NotificationActionID", d.NotificationActionID, "@Category", d.Category, "@Description", d.Description, "@PatientGUID", d.PatientGUID,
                "@ActionID", d.ActionID, "@Url", d.Url, "@ModuleID", d.ModuleID, "@ModuleParameter", d.ModuleParameter, "@AlertGroup", d.Group, "@AppModuleID", d.AppModuleID,
                "@ReceivedUtc", d.ReceivedUtc == DateTime.MinValue ? DateTime.UtcNow : d.ReceivedUtc, "@LastModifiedUtc", DateTime.UtcNow, "@Priority", d.Priority,
                "@AssigneeUserID", d.AssigneeUserID, "@IsRead", d.IsRead, "@IconUrl", d.IconUrl
            };
        }

        private int CreateAlert(string table, object args)
        {
            DashboardAlert d = (DashboardAlert)((object[])args)[0];
            if (d.AlertGUID == Guid.Empty)
                d.AlertGUID = Guid.NewGuid();
            return Execute("INSERT INTO [dbo].[" + table + "] (" + AlertColumns + ") VALUES (" + AlertValues + ")", AlertParameters(d));
        }

        private int UpdateAlert(string table, object args)
        {
            DashboardAlert d = (DashboardAlert)((object[])args)[0];
            int n = Execute("UPDATE [dbo].[" + table + "] SET [NotificationActionID] = @NotificationActionID, [Category] = @Category, [Description] = @Description, [PatientGUID] = @PatientGUID, [ActionID] = @ActionID, [Url] = @Url, [ModuleID] = @ModuleID, " +
                "[ModuleParameter] = @ModuleParameter, [AlertGroup] = @AlertGroup, [AppModuleID] = @AppModuleID, [LastModifiedUtc] = @LastModifiedUtc, [Priority] = @Priority, [AssigneeUserID] = @AssigneeUserID, [IsRead] = @IsRead, [IconUrl] = @IconUrl WHERE [AlertGUID] = @AlertGUID", AlertParameters(d));
            if (n == 0)
                throw NotFound("Dashboard alert", d.AlertGUID);
            return n;
        }

        private DashboardAlert RetrieveAlert(string table, object args)
        {
            object key = ((object[])args)[0];
            return Found(Query("SELECT " + AlertColumns + " FROM [dbo].[" + table + "] WHERE [AlertGUID] = @AlertGUID", ReadAlert, "@AlertGUID", key), "Dashboard alert", key);
        }

        private int DeleteAlert(string table, object args)
        {
            return Execute("DELETE FROM [dbo].[" + table + "] WHERE [AlertGUID] = @AlertGUID", "@AlertGUID", ((object[])args)[0]);
        }

        internal object CreateDashboardAlert(object args) { return CreateAlert("DashboardAlerts", args); }
        internal object UpdateDashboardAlert(object args) { return UpdateAlert("DashboardAlerts", args); }
        internal object RetrieveDashboardAlert(object args) { return RetrieveAlert("DashboardAlerts", args); }
        internal object DeleteDashboardAlert(object args) { return DeleteAlert("DashboardAlerts", args); }
        internal object CreateArchivedDashboardAlert(object args) { return CreateAlert("ArchivedDashboardAlerts", args); }
        internal object UpdateArchivedDashboardAlert(object args) { return UpdateAlert("ArchivedDashboardAlerts", args); }
        internal object RetrieveArchivedDashboardAlert(object args) { return RetrieveAlert("ArchivedDashboardAlerts", args); }
        internal object DeleteArchivedDashboardAlert(object args) { return DeleteAlert("ArchivedDashboardAlerts", args); }

        internal object GetActionIDsFromDashboardGroup(object args)
        {
            return Ids(Query("SELECT DISTINCT [ActionID] FROM [dbo].[DashboardAlerts] WHERE [AlertGroup] = @AlertGroup AND [ActionID] IS NOT NULL", ReadId, "@AlertGroup", ((object[])args)[0]));
        }

        /// <summary>
        /// MyUser: the alerts of the calling user; Unassigned: those of nobody; MyUnresolved: those of the
        /// calling user or of nobody; All and Anyone: every alert.
        /// </summary>
        internal object GetDashboardAlerts(object args)
        {
            object[] a = (object[])args;
            DashboardAlertSearchOptions options = (DashboardAlertSearchOptions)a[0] ?? new DashboardAlertSearchOptions();
            string where = "";
            switch (options.Assignee)
            {
                case AlertAssignee.MyUser: where = " WHERE [AssigneeUserID] = @User"; break;
                case AlertAssignee.Unassigned: where = " WHERE [AssigneeUserID] IS NULL"; break;
                case AlertAssignee.MyUnresolved: where = " WHERE [AssigneeUserID] = @User OR [AssigneeUserID] IS NULL"; break;
            }
            return Query("SELECT " + AlertColumns + " FROM [dbo].[DashboardAlerts]" + where + " ORDER BY [ReceivedUtc] DESC", ReadAlert, "@User", CallContextUserId(a[1])).ToArray();
        }

        #endregion

        #region Apps and permissions

        internal object PutMobileAppPermissions(object args)
        {
            object[] a = (object[])args;
            return Run(t =>
            {
                foreach (int permission in (int[])a[1])
                    Execute(t, "IF NOT EXISTS (SELECT 1 FROM [dbo].[MobileAppPermission] WHERE [ModuleID] = @ModuleID AND [PermissionID] = @PermissionID) INSERT INTO [dbo].[MobileAppPermission] ([ModuleID], [PermissionID]) VALUES (@ModuleID, @PermissionID)",
                        "@ModuleID", a[0], "@PermissionID", permission);
                return 0;
            });
        }

        internal object GetMobileAppPermissions(object args)
        {
            return Ids(Query("SELECT [PermissionID] FROM [dbo].[MobileAppPermission] WHERE [ModuleID] = @ModuleID ORDER BY [PermissionID]", ReadId, "@ModuleID", ((object[])args)[0]));
        }

        internal object DelMobileAppPermissions(object args)
        {
            object[] a = (object[])args;
            return Run(t =>
            {
                foreach (int permission in (int[])a[1])
                    Execute(t, "DELETE FROM [dbo].[MobileAppPermission] WHERE [ModuleID] = @ModuleID AND [PermissionID] = @PermissionID", "@ModuleID", a[0], "@PermissionID", permission);
                return 0;
            });
        }

        internal object PutAppPermissions(object args)
        {
            return Run(t =>
            {
                foreach (AppPermission p in (AppPermission[])((object[])args)[0])
                    Execute(t, "UPDATE [dbo].[AppPermissions] SET [Name] = @Name, [Type] = @Type, [Required] = @Required, [Default] = @Default, [ReadOnly] = @ReadOnly, [MinLength] = @MinLength, [MaxLength] = @MaxLength WHERE [PermissionID] = @PermissionID; " +
                        "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[AppPermissions] ([PermissionID], [Name], [Type], [Required], [Default], [ReadOnly], [MinLength], [MaxLength]) VALUES (@PermissionID, @Name, @Type, @Required, @Default, @ReadOnly, @MinLength, @MaxLength)",
                        "@PermissionID", p.PermissionID, "@Name", p.Name, "@Type", (int)p.Type, "@Required", p.Required, "@Default", p.Default, "@ReadOnly", p.ReadOnly, "@MinLength", p.MinLength, "@MaxLength", p.MaxLength);
                return 0;
            });
        }

        internal object GetAppPermissions(object args)
        {
            return Query("SELECT [PermissionID], [Name], [Type], [Required], [Default], [ReadOnly], [MinLength], [MaxLength] FROM [dbo].[AppPermissions] ORDER BY [PermissionID]",
                r => AppPermission.MakeAppPermission(Field<int>(r, "PermissionID"), Field<string>(r, "Name"), (DataType)Field<int>(r, "Type"), Field<bool>(r, "Required"), Field<bool>(r, "Default"),
                    Field<bool>(r, "ReadOnly"), Field<int>(r, "MinLength"), Field<int>(r, "MaxLength"))).ToArray();
        }

        internal object DelAppPermissions(object args)
        {
            return Run(t =>
            {
                foreach (AppPermission p in (AppPermission[])((object[])args)[0])
                    Execute(t, "DELETE FROM [dbo].[AppPermissions] WHERE [PermissionID] = @PermissionID", "@PermissionID", p.PermissionID);
                return 0;
            });
        }

        /// <summary>
        /// The app is stored (or updated) and gets a user of its own (GetServiceAppUser).
        /// </summary>
        internal object RegisterMobileApp(object args)
        {
            MobileApp m = (MobileApp)((object[])args)[0];
            return Run(t =>
            {
                object[] values = { "@ModuleID", m.ModuleID, "@Version", m.Version, "@MobileAppType", (int)m.MobileAppType, "@Name", m.Name, "@AcceptState", (int)m.AcceptState,
                    "@ActiveRequirements", m.ActiveRequirements, "@PendingRequirements", m.PendingRequirements, "@UserName", "App" + m.ModuleID, "@Now", DateTime.Now };
                Execute(t, "UPDATE [dbo].[MobileApps] SET [Version] = @Version, [MobileAppType] = @MobileAppType, [Name] = @Name, [AcceptState] = @AcceptState, [ActiveRequirements] = @ActiveRequirements, [PendingRequirements] = @PendingRequirements WHERE [ModuleID] = @ModuleID; " +
                    "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[MobileApps] ([ModuleID], [Version], [MobileAppType], [Name], [AcceptState], [ActiveRequirements], [PendingRequirements]) VALUES (@ModuleID, @Version, @MobileAppType, @Name, @AcceptState, @ActiveRequirements, @PendingRequirements)", values);
                return Execute(t, "UPDATE [dbo].[Users] SET [Name] = @Name, [UserActive] = 1 WHERE [ModuleID] = @ModuleID; " +
                    "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[Users] ([UserName], [Name], [ModuleID], [CreateDate]) VALUES (@UserName, @Name, @ModuleID, @Now)", values);
            });
        }

        /// <summary>
        /// The app and its permissions go; its user stays (the actions name it) but is inactive.
        /// </summary>
        internal object UnregisterMobileApp(object args)
        {
            object key = ((object[])args)[0];
            return Run(t =>
            {
                Execute(t, "DELETE FROM [dbo].[MobileAppPermission] WHERE [ModuleID] = @ModuleID", "@ModuleID", key);
                Execute(t, "UPDATE [dbo].[Users] SET [UserActive] = 0 WHERE [ModuleID] = @ModuleID", "@ModuleID", key);
                return Execute(t, "DELETE FROM [dbo].[MobileApps] WHERE [ModuleID] = @ModuleID", "@ModuleID", key);
            });
        }

        internal object GetMobileApps(object args)
        {
            return Query("SELECT [ModuleID], [Version], [MobileAppType], [Name], [AcceptState], [ActiveRequirements], [PendingRequirements] FROM [dbo].[MobileApps] ORDER BY [ModuleID]", r => new MobileApp
            {
                ModuleID = Field<int>(r, "ModuleID"), Version = Field<string>(r, "Version"), MobileAppType = (AppType)Field<int>(r, "MobileAppType"), Name = Field<string>(r, "Name"),
                AcceptState = (AcceptState)Field<int>(r, "AcceptState"), ActiveRequirements = Field<string>(r, "ActiveRequirements"), PendingRequirements = Field<string>(r, "PendingRequirements")
            }).ToArray();
        }

        #endregion
    }
}
