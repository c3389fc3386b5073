using System.Collections.Generic;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// What a module registers with NOAH (Registration.RegisterModule): the manufacturer's ids for it,
    /// its name, category, program, the data it makes and shows, its protocols and aliases.
    /// </summary>
    public class RegistrationData
    {
        public int ManufacturerId { get; set; }
        public int ManufacturerModuleId { get; set; }
        public string ModuleName { get; set; }
        public int ModuleCategory { get; set; }
        public string ExePath { get; set; }
        public string ButtonDLLPath { get; set; }
        public string HelpPath { get; set; }
        public string PrintHandler { get; set; }
        public bool Show { get; set; }
        public List<Registration.DataType> ActionMake { get; set; }
        public List<Registration.DataType> ActionShow { get; set; }
        public List<Registration.Protocol> Protocols { get; set; }
        public List<Registration.ModuleAlias> ModuleAliases { get; set; }
        public string IMCServer { get; set; }
        public string UninstallCmd { get; set; }
    }
}
