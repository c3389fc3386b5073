CREATE TABLE [ConfigTable] ([DataType] [nvarchar] (100) NOT NULL, [Key1] [int] NOT NULL, [Key2] [int] NOT NULL, [Data] [image], [LastModificationDate] [datetime])
GO
CREATE TABLE [CfgValues] ([ID] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY, [Scope] [nvarchar] (100) NOT NULL, [ScopeValues] [image], [LastModificationDate] [datetime])
GO
CREATE INDEX [idxScope] ON [CfgValues]([Scope])
GO
