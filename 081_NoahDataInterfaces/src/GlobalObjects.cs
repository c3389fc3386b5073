namespace NoahDataInterfaces
{
    // The server's global objects (NoahGlobalObjects) as the clients read them.
    public interface IActionCategory
    {
        int Code { get; }
        string Name { get; }
        string Description { get; }
        string IconPath { get; }
        int Ear { get; }
    }

    public interface IModuleCategory
    {
        int Code { get; }
        string Name { get; }
        int Cardinality { get; }
    }

    public interface IManufacturer
    {
        int Code { get; }
        string Name { get; }
    }

    public interface IProtocol
    {
        short Code { get; }
        short[] DataTypes { get; }
    }

    public interface IDataType
    {
        short Code { get; }
        short[] Formats { get; }
    }

    public interface IStgVersion
    {
        int Code { get; }
        int VersionNo { get; }
    }
}
