-- The Noah 4 database on SQL Server Compact (NOAHDatabaseCoreSqlCompact.sdf in the server's database folder):
-- NoahDatabaseCe makes it from this when the file is missing; Noah4SqlCEReader reads it. One statement between GOs.
CREATE TABLE [Version] ([Version] [int] NOT NULL, [Description] [nvarchar] (255))
GO
INSERT INTO [Version] ([Version], [Description]) VALUES (2, 'Noah 4')
GO
CREATE TABLE [Users] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [Initials] [nvarchar] (10), [Password] [nvarchar] (200),
    [CreateDate] [datetime], [Name] [nvarchar] (100), [Rights] [int], [UserName] [nvarchar] (100), [LastChangedPswd] [datetime],
    [UserState] [int], [UserActive] [bit], [WebExportSignature] [ntext], [BackEndSystemUserId] [nvarchar] (100), [UserGUID] [uniqueidentifier])
GO
CREATE TABLE [UserSetup] ([UserID] [int] NOT NULL, [ModuleID] [int] NOT NULL, [SetupData] [image])
GO
CREATE TABLE [UserRole] ([RoleID] [int] NOT NULL PRIMARY KEY, [RoleName] [nvarchar] (50), [Rights] [int])
GO
CREATE TABLE [UserLoginInfo] ([UserID] [int] NOT NULL, [Provider] [int], [ProviderKey] [nvarchar] (255))
GO
CREATE TABLE [Preferences] ([ID] [int] NOT NULL PRIMARY KEY, [Preference] [image])
GO
CREATE TABLE [Patients] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [PatientGUID] [uniqueidentifier], [PatientNo] [nvarchar] (20),
    [FirstName] [nvarchar] (64), [LastName] [nvarchar] (64), [MiddleName] [nvarchar] (64), [Salutation] [nvarchar] (64),
    [Title] [nvarchar] (64), [Address1] [nvarchar] (64), [Address2] [nvarchar] (64), [Address3] [nvarchar] (64),
    [Province] [nvarchar] (64), [State] [nvarchar] (64), [Zip] [nvarchar] (64), [City] [nvarchar] (64), [Country] [nvarchar] (64),
    [HomePhone] [nvarchar] (64), [WorkPhone] [nvarchar] (64), [MobilePhone] [nvarchar] (64), [PhoneFax] [nvarchar] (64),
    [SSNumber] [nvarchar] (64), [EMail] [nvarchar] (64), [Insurance1] [nvarchar] (64), [Insurance2] [nvarchar] (64),
    [Referral] [nvarchar] (64), [Physician] [nvarchar] (64), [Other1] [nvarchar] (64), [Other2] [nvarchar] (64),
    [PatientGroup] [nvarchar] (64), [BirthDate] [datetime], [Gender] [int], [CreateDate] [datetime], [UserID] [int],
    [ActivePatient] [int], [LanguageCode] [int], [BackEndSystemPatientId] [nvarchar] (100), [LastModifiedDate] [datetime])
GO
CREATE TABLE [PatientSetup] ([PatientID] [int] NOT NULL, [ModuleID] [int] NOT NULL, [SetupData] [image])
GO
CREATE TABLE [PatientComments] ([PatientID] [int] NOT NULL, [Format] [int], [Comments] [image])
GO
CREATE TABLE [PatientData] ([PatientID] [int] NOT NULL, [DataType] [int], [Data] [image])
GO
CREATE TABLE [PatientIdentification] ([PatientID] [int] NOT NULL, [ManufactureID] [int], [IdentificationData] [nvarchar] (255))
GO
CREATE TABLE [Session] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [PatientID] [int] NOT NULL, [CreateDate] [datetime])
GO
CREATE INDEX [idxSessionPatient] ON [Session]([PatientID])
GO
CREATE TABLE [Actions] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [SessionID] [int] NOT NULL, [CreateDate] [datetime],
    [LastModifiedDate] [datetime], [UserID] [int], [ModuleID] [int], [DevTypeCode] [int], [DataTypeCode] [int], [DataFmtCodeStd] [int],
    [DataFmtCodePriv] [int], [Description] [nvarchar] (255), [PublicData] [image], [PrivateData] [image], [Removed] [bit], [Hidden] [bit],
    [ActionGroup] [datetime], [IsArchived] [bit], [CompressedPublicBlob] [bit], [CompressedPrivateBlob] [bit],
    [ActionGUID] [uniqueidentifier], [UserGUID] [uniqueidentifier], [ActionGroupGUID] [uniqueidentifier])
GO
CREATE INDEX [idxActionSession] ON [Actions]([SessionID])
GO
CREATE TABLE [ActionReferences] ([ActionID] [int] NOT NULL, [Reference] [int] NOT NULL)
GO
CREATE TABLE [ActionArchive] ([OriginalActionId] [int] NOT NULL, [ModifiedActionId] [int] NOT NULL)
GO
CREATE TABLE [UnboundActions] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [VersionNo] [int], [CreateDate] [datetime],
    [LastModifiedDate] [datetime], [UserID] [int], [ModuleID] [int], [DevTypeCode] [int], [DataTypeCode] [int], [DataFmtCodeStd] [int],
    [DataFmtCodePriv] [int], [Description] [nvarchar] (255), [PublicData] [image], [PrivateData] [image], [Removed] [bit], [Hidden] [bit],
    [ActionGroup] [datetime], [IsArchived] [bit], [CompressedPublicBlob] [bit], [CompressedPrivateBlob] [bit],
    [UserGUID] [uniqueidentifier], [ActionGroupGUID] [uniqueidentifier])
GO
CREATE TABLE [UnboundActionReferences] ([ActionID] [int] NOT NULL, [Reference] [int] NOT NULL)
GO
CREATE TABLE [UnboundActionArchive] ([OriginalActionId] [int] NOT NULL, [ModifiedActionId] [int] NOT NULL)
GO
CREATE TABLE [Messages] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [ReportDateTime] [datetime], [MessageId] [nvarchar] (255),
    [ShortMessageId] [nvarchar] (100), [MessageGroup] [int], [Severity] [int])
GO
CREATE TABLE [ManufacturerSetup] ([ManufacturerID] [int] NOT NULL, [Key] [nvarchar] (255) NOT NULL, [SetupData] [image])
GO
CREATE TABLE [Categories] ([id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [Name] [nvarchar] (100), [Color] [nvarchar] (50), [Order] [int])
GO
CREATE TABLE [CategoryReference] ([PatientId] [int] NOT NULL, [CategoryId] [int] NOT NULL)
GO
CREATE TABLE [MobileApps] ([ModuleID] [int] NOT NULL PRIMARY KEY, [Version] [nvarchar] (50), [MobileAppType] [int], [Name] [nvarchar] (255),
    [AcceptState] [int], [ActiveRequirements] [ntext], [PendingRequirements] [ntext])
GO
CREATE TABLE [MobileAppPermission] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [ModuleID] [int] NOT NULL, [PermissionID] [int] NOT NULL)
GO
CREATE TABLE [AppPermissions] ([PermissionID] [int] NOT NULL PRIMARY KEY, [Name] [nvarchar] (255), [Type] [int], [Required] [bit],
    [Default] [bit], [ReadOnly] [bit], [MinLength] [int], [MaxLength] [int])
GO
CREATE TABLE [MergeMasters] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [PatientID] [int], [PatientGUID] [uniqueidentifier], [CreateDate] [datetime])
GO
CREATE TABLE [MergeDuplicates] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [MergeMasterID] [int], [PatientID] [int], [PatientGUID] [uniqueidentifier])
GO
CREATE TABLE [MergeActions] ([MergeDuplicateID] [int] NOT NULL, [ActionID] [int] NOT NULL, [ActionGUID] [uniqueidentifier])
GO
CREATE TABLE [DashboardAlerts] ([AlertGUID] [uniqueidentifier] NOT NULL PRIMARY KEY, [NotificationActionID] [int], [Category] [nvarchar] (255),
    [Description] [ntext], [PatientGUID] [uniqueidentifier], [ActionID] [int], [Url] [nvarchar] (2000), [ModuleID] [int], [ModuleParameter] [ntext],
    [Group] [uniqueidentifier], [AppModuleID] [int], [ReceivedUtc] [datetime], [LastModifiedUtc] [datetime], [Priority] [int],
    [AssigneeUserID] [int], [IsRead] [bit], [IconUrl] [nvarchar] (2000))
GO
CREATE TABLE [ArchivedDashboardAlerts] ([AlertGUID] [uniqueidentifier] NOT NULL PRIMARY KEY, [NotificationActionID] [int], [Category] [nvarchar] (255),
    [Description] [ntext], [PatientGUID] [uniqueidentifier], [ActionID] [int], [Url] [nvarchar] (2000), [ModuleID] [int], [ModuleParameter] [ntext],
    [Group] [uniqueidentifier], [AppModuleID] [int], [ReceivedUtc] [datetime], [LastModifiedUtc] [datetime], [Priority] [int],
    [AssigneeUserID] [int], [IsRead] [bit], [IconUrl] [nvarchar] (2000))
