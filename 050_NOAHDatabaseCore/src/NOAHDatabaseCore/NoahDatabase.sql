-- The Noah 4 database on SQL Server (2012 or later) that NoahDatabaseCore.dll works on: run it once in
-- an empty database (sqlcmd -S <server> -d <database> -i NoahDatabase.sql), then name the server and the
-- database in NoahDatabaseCore.dll.config. The tables keep the Noah 4 names and columns.

CREATE TABLE [dbo].[DatabaseInfo] ([DatabaseID] int NOT NULL PRIMARY KEY, [MajorVersion] int NOT NULL, [MinorVersion] int NOT NULL,
    [AutomaticPatientNumbering] bit NOT NULL DEFAULT 0, [DefaultGlobalAttributorNames] nvarchar(max) NULL,
    [ServerGlobalAttributorNames] nvarchar(max) NULL, [ServerGlobalStageFile] nvarchar(max) NULL, [ServerSettings] nvarchar(max) NULL,
    [ServerSpecificSet] nvarchar(max) NULL, [GlobalCHRSettings] nvarchar(max) NULL, [GlobalMDBDicomHapiFile] nvarchar(max) NULL,
    [GlobalOAxDicomHapiFile] nvarchar(max) NULL)
GO
INSERT INTO [dbo].[DatabaseInfo] ([DatabaseID], [MajorVersion], [MinorVersion]) VALUES (1, 4, 0)
GO

CREATE TABLE [dbo].[Patients] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [PatientGUID] uniqueidentifier NOT NULL DEFAULT NEWID(),
    [PatientType] int NOT NULL DEFAULT 0, [FirstName] nvarchar(100) NULL, [MiddleName] nvarchar(100) NULL, [LastName] nvarchar(100) NULL,
    [BirthDate] datetime2 NULL, [BirthDateSpecialCode] int NULL, [Gender] smallint NOT NULL DEFAULT 0, [Title] nvarchar(50) NULL,
    [CanBeHearingAid] bit NULL, [CanBeTinnitusMaskerDevice] bit NULL, [ActivePatient] smallint NOT NULL DEFAULT 0,
    [UserID] int NOT NULL DEFAULT 0, [ModuleID] int NOT NULL DEFAULT 0, [CreateDate] datetime2 NOT NULL, [LastModifiedDate] datetime2 NOT NULL)
GO
CREATE UNIQUE INDEX [idxPatientGUID] ON [dbo].[Patients] ([PatientGUID])
GO
CREATE INDEX [idxPatientLastModified] ON [dbo].[Patients] ([LastModifiedDate])
GO
CREATE TABLE [dbo].[PatientSetup] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [PatientID] int NOT NULL, [ModuleID] int NOT NULL,
    [CreateDate] datetime2 NOT NULL, [SetupData] varbinary(max) NULL)
GO
CREATE TABLE [dbo].[PatientIdentification] ([PatientID] int NOT NULL, [ManufactureID] int NOT NULL, [IdentificationData] nvarchar(255) NOT NULL,
    PRIMARY KEY ([PatientID], [ManufactureID], [IdentificationData]))
GO

-- The administrator is user 1 (ID 0 is no user) and starts without a password. Rights holds the right bits
-- of the user's roles (UserRoles), the system commands read and write the role.
CREATE TABLE [dbo].[Users] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [UserName] nvarchar(100) NOT NULL, [Initials] nvarchar(10) NULL,
    [Password] nvarchar(200) NULL, [Name] nvarchar(200) NULL, [FirstName] nvarchar(100) NULL, [MiddleName] nvarchar(100) NULL,
    [LastName] nvarchar(100) NULL, [Rights] int NOT NULL DEFAULT 0, [UserActive] bit NOT NULL DEFAULT 1,
    [UserGUID] uniqueidentifier NOT NULL DEFAULT NEWID(), [ModuleID] int NULL, [CreateDate] datetime2 NOT NULL,
    [LastChangedPswd] datetime2 NULL, [LastLoginDate] datetime2 NULL, [WebExportSignature] nvarchar(max) NULL,
    [BackEndSystemUserId] nvarchar(100) NULL, [Image] varbinary(max) NULL, [PhoneNumber] nvarchar(50) NULL, [Notes] nvarchar(max) NULL,
    [ImportedInitials] nvarchar(10) NULL, [ImportedUserName] nvarchar(100) NULL)
GO
CREATE UNIQUE INDEX [idxUserName] ON [dbo].[Users] ([UserName])
GO
INSERT INTO [dbo].[Users] ([UserName], [Initials], [Name], [Rights], [CreateDate]) VALUES ('ADMIN', 'ADM', 'Administrator', 4095, SYSDATETIME())
GO
CREATE TABLE [dbo].[UserSetups] ([UserID] int NOT NULL, [ModuleID] int NOT NULL, [SetupData] varbinary(max) NULL, PRIMARY KEY ([UserID], [ModuleID]))
GO
CREATE TABLE [dbo].[UserRole] ([RoleID] int NOT NULL PRIMARY KEY, [RoleName] nvarchar(50) NOT NULL, [Rights] int NOT NULL)
GO
-- Rights of each role (069 UserRights); a directory user gets the rights of its roles.
INSERT INTO [dbo].[UserRole] ([RoleID], [RoleName], [Rights]) VALUES (0, 'Administrator', 4095), (1, 'Level1', 3327), (2, 'Level2', 195)
GO
CREATE TABLE [dbo].[UserRoles] ([UserID] int NOT NULL, [RoleID] int NOT NULL, PRIMARY KEY ([UserID], [RoleID]))
GO
INSERT INTO [dbo].[UserRoles] ([UserID], [RoleID]) VALUES (1, 0)
GO

CREATE TABLE [dbo].[Session] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [PatientID] int NOT NULL, [CreateDate] datetime2 NOT NULL)
GO
CREATE INDEX [idxSessionPatient] ON [dbo].[Session] ([PatientID])
GO
CREATE TABLE [dbo].[Actions] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [SessionID] int NOT NULL, [CreateDate] datetime2 NOT NULL,
    [LastModifiedDate] datetime2 NOT NULL, [UserID] int NOT NULL DEFAULT 0, [ModuleID] int NOT NULL DEFAULT 0, [DevTypeCode] int NOT NULL DEFAULT 0,
    [DataTypeCode] int NOT NULL DEFAULT 0, [DataFmtCodeStd] int NOT NULL DEFAULT 0, [DataFmtCodePriv] int NOT NULL DEFAULT 0,
    [Description] nvarchar(255) NULL, [PublicData] varbinary(max) NULL, [PrivateData] varbinary(max) NULL, [Removed] bit NOT NULL DEFAULT 0,
    [Hidden] bit NOT NULL DEFAULT 0, [ActionGroup] datetime2 NULL, [IsArchived] bit NOT NULL DEFAULT 0,
    [CompressedPublicBlob] bit NOT NULL DEFAULT 0, [CompressedPrivateBlob] bit NOT NULL DEFAULT 0,
    [ActionGUID] uniqueidentifier NOT NULL DEFAULT NEWID(), [UserGUID] uniqueidentifier NULL, [ActionGroupGUID] uniqueidentifier NULL)
GO
CREATE INDEX [idxActionSession] ON [dbo].[Actions] ([SessionID])
GO
CREATE INDEX [idxActionLastModified] ON [dbo].[Actions] ([LastModifiedDate])
GO
CREATE UNIQUE INDEX [idxActionGUID] ON [dbo].[Actions] ([ActionGUID])
GO
-- An archived action is a copy (IsArchived = 1) of the action it was made from.
CREATE TABLE [dbo].[ActionArchive] ([OriginalActionId] int NOT NULL, [ModifiedActionId] int NOT NULL PRIMARY KEY)
GO
CREATE TABLE [dbo].[ActionReferences] ([ActionID] int NOT NULL, [Reference] int NOT NULL, PRIMARY KEY ([ActionID], [Reference]))
GO
CREATE TABLE [dbo].[FastViews] ([ActionID] int NOT NULL PRIMARY KEY, [CreateDate] datetime2 NOT NULL, [LastModifiedDate] datetime2 NOT NULL,
    [Format] int NOT NULL, [Version] int NOT NULL, [Data] varbinary(max) NULL)
GO

CREATE TABLE [dbo].[UnboundActions] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [VersionNo] int NOT NULL DEFAULT 1,
    [CreateDate] datetime2 NOT NULL, [LastModifiedDate] datetime2 NOT NULL, [UserID] int NOT NULL DEFAULT 0, [ModuleID] int NOT NULL DEFAULT 0,
    [DevTypeCode] int NOT NULL DEFAULT 0, [DataTypeCode] int NOT NULL DEFAULT 0, [DataFmtCodeStd] int NOT NULL DEFAULT 0,
    [DataFmtCodePriv] int NOT NULL DEFAULT 0, [Description] nvarchar(255) NULL, [PublicData] varbinary(max) NULL,
    [PrivateData] varbinary(max) NULL, [Removed] bit NOT NULL DEFAULT 0, [Hidden] bit NOT NULL DEFAULT 0, [ActionGroup] datetime2 NULL,
    [CompressedPublicBlob] bit NOT NULL DEFAULT 0, [CompressedPrivateBlob] bit NOT NULL DEFAULT 0,
    [ActionGUID] uniqueidentifier NOT NULL DEFAULT NEWID(), [UserGUID] uniqueidentifier NULL, [ActionGroupGUID] uniqueidentifier NULL)
GO
-- One row per archived version of an unbound action (ID, VersionNo).
CREATE TABLE [dbo].[UnboundActionArchive] ([ID] int NOT NULL, [VersionNo] int NOT NULL, [CreateDate] datetime2 NOT NULL,
    [LastModifiedDate] datetime2 NOT NULL, [UserID] int NOT NULL, [ModuleID] int NOT NULL, [DevTypeCode] int NOT NULL,
    [DataTypeCode] int NOT NULL, [DataFmtCodeStd] int NOT NULL, [DataFmtCodePriv] int NOT NULL, [Description] nvarchar(255) NULL,
    [PublicData] varbinary(max) NULL, [PrivateData] varbinary(max) NULL, [Removed] bit NOT NULL, [Hidden] bit NOT NULL,
    [ActionGroup] datetime2 NULL, [CompressedPublicBlob] bit NOT NULL, [CompressedPrivateBlob] bit NOT NULL,
    [ActionGUID] uniqueidentifier NOT NULL, [UserGUID] uniqueidentifier NULL, [ActionGroupGUID] uniqueidentifier NULL,
    PRIMARY KEY ([ID], [VersionNo]))
GO
CREATE TABLE [dbo].[UnboundActionReferences] ([ActionID] int NOT NULL, [Reference] int NOT NULL, PRIMARY KEY ([ActionID], [Reference]))
GO

CREATE TABLE [dbo].[Preferences] ([ID] int NOT NULL PRIMARY KEY, [Preference] varbinary(max) NULL)
GO
CREATE TABLE [dbo].[ManufacturerSetup] ([ManufacturerID] int NOT NULL, [SetupKey] nvarchar(255) NOT NULL, [SetupData] varbinary(max) NULL,
    PRIMARY KEY ([ManufacturerID], [SetupKey]))
GO
CREATE TABLE [dbo].[DashboardAlerts] ([AlertGUID] uniqueidentifier NOT NULL PRIMARY KEY, [NotificationActionID] int NULL,
    [Category] nvarchar(255) NULL, [Description] nvarchar(max) NULL, [PatientGUID] uniqueidentifier NOT NULL, [ActionID] int NULL,
    [Url] nvarchar(2000) NULL, [ModuleID] int NULL, [ModuleParameter] nvarchar(max) NULL, [AlertGroup] uniqueidentifier NULL,
    [AppModuleID] int NOT NULL, [ReceivedUtc] datetime2 NOT NULL, [LastModifiedUtc] datetime2 NOT NULL, [Priority] int NOT NULL,
    [AssigneeUserID] int NULL, [IsRead] bit NOT NULL, [IconUrl] nvarchar(2000) NULL)
GO
CREATE TABLE [dbo].[ArchivedDashboardAlerts] ([AlertGUID] uniqueidentifier NOT NULL PRIMARY KEY, [NotificationActionID] int NULL,
    [Category] nvarchar(255) NULL, [Description] nvarchar(max) NULL, [PatientGUID] uniqueidentifier NOT NULL, [ActionID] int NULL,
    [Url] nvarchar(2000) NULL, [ModuleID] int NULL, [ModuleParameter] nvarchar(max) NULL, [AlertGroup] uniqueidentifier NULL,
    [AppModuleID] int NOT NULL, [ReceivedUtc] datetime2 NOT NULL, [LastModifiedUtc] datetime2 NOT NULL, [Priority] int NOT NULL,
    [AssigneeUserID] int NULL, [IsRead] bit NOT NULL, [IconUrl] nvarchar(2000) NULL)
GO
CREATE TABLE [dbo].[MobileApps] ([ModuleID] int NOT NULL PRIMARY KEY, [Version] nvarchar(50) NULL, [MobileAppType] int NOT NULL,
    [Name] nvarchar(255) NULL, [AcceptState] int NOT NULL, [ActiveRequirements] nvarchar(max) NULL, [PendingRequirements] nvarchar(max) NULL)
GO
CREATE TABLE [dbo].[MobileAppPermission] ([ModuleID] int NOT NULL, [PermissionID] int NOT NULL, PRIMARY KEY ([ModuleID], [PermissionID]))
GO
CREATE TABLE [dbo].[AppPermissions] ([PermissionID] int NOT NULL PRIMARY KEY, [Name] nvarchar(255) NULL, [Type] int NOT NULL,
    [Required] bit NOT NULL, [Default] bit NOT NULL, [ReadOnly] bit NOT NULL, [MinLength] int NOT NULL, [MaxLength] int NOT NULL)
GO

-- Department settings: the Active Directory login (SetupKey 'ADPref', Property 'LoginProvider' (0 internal,
-- 1 Active Directory, 4 hybrid), 'Domain', 'Container', 'AdminAccount', 'AdminPassword') and the directory
-- groups of each role (SetupKey 'RoleType_<RoleID>', UserId 1, ModuleId 0, comma-separated group names).
CREATE TABLE [dbo].[DepartmentSetup] ([DatabaseID] int NOT NULL, [SetupKey] nvarchar(100) NOT NULL, [Property] nvarchar(100) NULL,
    [UserId] int NOT NULL DEFAULT 0, [ModuleId] int NOT NULL DEFAULT 0, [DataSetupValue] nvarchar(max) NULL)
GO
CREATE PROCEDURE [dbo].[NoahCmdGetDepartmentSetup] @DatabaseID int, @Key nvarchar(100), @UserId int, @ModuleId int
AS
    SELECT [DataSetupValue] FROM [dbo].[DepartmentSetup]
    WHERE [DatabaseID] = @DatabaseID AND [SetupKey] = @Key AND [UserId] = @UserId AND [ModuleId] = @ModuleId
GO

-- The web integration (070): the patient fields the Patients table lacks (number, back-end system ID,
-- address, phones, ...), categories, patient comments (one per format) and patient data (one per type).
CREATE TABLE [dbo].[PatientDetails] ([PatientID] int NOT NULL PRIMARY KEY, [PatientNo] nvarchar(100) NULL,
    [BackEndSystemPatientId] nvarchar(100) NULL, [Salutation] nvarchar(50) NULL, [Address1] nvarchar(255) NULL,
    [Address2] nvarchar(255) NULL, [Address3] nvarchar(255) NULL, [Zip] nvarchar(50) NULL, [City] nvarchar(100) NULL,
    [Province] nvarchar(100) NULL, [Country] nvarchar(100) NULL, [HomePhone] nvarchar(50) NULL, [WorkPhone] nvarchar(50) NULL,
    [MobilePhone] nvarchar(50) NULL, [EMail] nvarchar(255) NULL, [SSNumber] nvarchar(50) NULL, [Insurance1] nvarchar(255) NULL,
    [Insurance2] nvarchar(255) NULL, [Referral] nvarchar(255) NULL, [Physician] nvarchar(255) NULL, [Other1] nvarchar(255) NULL,
    [Other2] nvarchar(255) NULL, [CreatedBy] nvarchar(100) NULL)
GO
CREATE INDEX [idxPatientNo] ON [dbo].[PatientDetails] ([PatientNo])
GO
CREATE INDEX [idxBackEndSystemPatientId] ON [dbo].[PatientDetails] ([BackEndSystemPatientId])
GO
CREATE TABLE [dbo].[Categories] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Name] nvarchar(255) NULL, [Color] nvarchar(50) NULL,
    [Order] int NOT NULL DEFAULT 0)
GO
CREATE TABLE [dbo].[CategoryReferences] ([PatientID] int NOT NULL, [CategoryID] int NOT NULL, PRIMARY KEY ([PatientID], [CategoryID]))
GO
CREATE TABLE [dbo].[PatientComments] ([ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [PatientID] int NOT NULL, [Format] int NOT NULL,
    [Comment] varbinary(max) NULL, [LastUpdate] datetime2 NOT NULL)
GO
CREATE TABLE [dbo].[PatientData] ([PatientID] int NOT NULL, [DataType] int NOT NULL, [Data] varbinary(max) NULL, PRIMARY KEY ([PatientID], [DataType]))
GO
