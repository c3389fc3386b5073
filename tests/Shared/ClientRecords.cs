using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace SharedTests
{
    /// <summary>
    /// The client's objects as a test's client side hands them over IPC (linked into the test
    /// projects that need them): a registered module and an unbound action, by value.
    /// </summary>
    [Serializable]
    public class ModuleRecord : IModule
    {
        public int ModuleId { get; set; }
        public int ManufacturerID { get; set; }
        public string Name { get; set; }
        public int Category { get; set; }
        public short Code { get; set; }
        public string ClassId { get; set; }
        public string ProgId { get; set; }
        public string Path { get; set; }
        public string LogoDllPath { get; set; }
        public string IMCServer { get; set; }
        public string Version { get; set; }
        public bool Show { get; set; }
        public NoahVersionType ExeType { get; set; }
        public NoahVersionType VersionType { get; set; }
        public List<IDataDescr> ActionMake { get; set; }
        public List<IDataDescr> ActionShow { get; set; }
        public List<IProtocol> Protocols { get; set; }
        public string HelpPath { get; set; }
        public string PrintHandler { get; set; }
        public string UninstallCmd { get; set; }
        public List<IManufacModulIds> ModuleAliases { get; set; }
    }

    [Serializable]
    public class DataDescrRecord : IDataDescr, IProtocol, IManufacModulIds
    {
        public short Code { get; set; }
        public short[] Formats { get; set; }
        public List<IDataDescr> Types { get; set; }
        public List<IDataDescr> DataTypes(int InstanceID) { return Types; }
        short IProtocol.Code(int InstanceID) { return Code; }
        public int ManufactId { get; set; }
        public int ModulId { get; set; }
    }

    [Serializable]
    public class UnboundActionRecord : IUnBoundAction
    {
        public int Number { get; set; }
        public int Index { get; set; }
        public bool IsArchived { get; set; }
        public short DeviceType { get; set; }
        public bool Hidden { get; set; }
        public string Description { get; set; }
        public short DataTypeCode { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public DateTime ActionGroup { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int ModuleID { get; set; }
        public int UserID { get; set; }
        public string UserInitials { get; set; }
        public Guid ActionGUID { get; set; }
        public byte[] PublicData { get; set; }
        public byte[] PrivateData { get; set; }
        public int[] ReferencedActions { get; set; }
        public int GetArchivedActionsCount() { return 0; }
        public IUnBoundAction[] GetArchivedActions() { return new IUnBoundAction[0]; }
        public IManufacModulIds GetInsertChangeModulIds() { return new DataDescrRecord { ModulId = ModuleID }; }
        public IManufacModulIds GetRemoveEraseModulIds() { return new DataDescrRecord { ModulId = ModuleID }; }
        public void SetPublicData(byte[] Data) { PublicData = Data; }
        public void SetPrivateData(byte[] Data) { PrivateData = Data; }
        public void SetReferencedActions(int[] ActionIDs) { ReferencedActions = ActionIDs; }
        public void Write() { }
    }
}
