namespace Privevex.Noah.NoahServerRESTModel
{
    // The global objects every client reads (the server's storage file).
    public class ActionCategory
    {
        public int Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string IconPath { get; set; }
        public int Ear { get; set; }
    }

    public class ModuleCategory
    {
        public int Code { get; set; }
        public string Name { get; set; }
        public int Cardinality { get; set; }
    }

    public class DataType
    {
        public short Code { get; set; }
        public short[] Formats { get; set; }
    }

    public class Manufacturer
    {
        public int Code { get; set; }
        public string Name { get; set; }
    }

    public class ManufacturerSetup
    {
        public int ManufacturerID { get; set; }
        public string Key { get; set; }
        public byte[] SetupData { get; set; }
    }
}
