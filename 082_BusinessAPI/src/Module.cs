using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Exceptions;
using Common = Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// An installed module. Module IDs carry the manufacturer code in their upper 16 bits.
    /// </summary>
    public class Module
    {
        private readonly BusinessAPI m_API;

        public Module()
        {
            CanShow = new List<DataType>();
        }

        internal Module(BusinessAPI api, IModule m)
            : this()
        {
            m_API = api;
            ModuleID = m.ModuleId;
            ManufacturerID = m.ManufacturerID;
            Name = m.Name;
            Category = m.Category;
            Path = m.Path;
            LogoDLLPath = m.LogoDllPath;
            Show = m.Show;
            PrintHandler = m.PrintHandler;
            if (m.ActionShow != null)
                foreach (IDataDescr d in m.ActionShow)
                    foreach (short f in d.Formats ?? new short[0])
                        CanShow.Add(new DataType { Code = d.Code, Format = f });
        }

        public int ModuleID { get; set; }
        public int ManufacturerID { get; set; }
        public string Name { get; set; }
        public int Category { get; set; }
        public string Path { get; set; }
        public string LogoDLLPath { get; set; }
        public bool Show { get; set; }
        /// <summary>
        /// The data the module can open.
        /// </summary>
        public List<DataType> CanShow { get; private set; }
        /// <summary>
        /// The print handler the module registered; null when it has none.
        /// </summary>
        public string PrintHandler { get; set; }
        /// <summary>
        /// When the module was registered (the client's module list does not hand it over yet).
        /// </summary>
        public DateTime RegistrationDate { get; set; }

        public Common.Manufacturer Manufacturer
        {
            get
            {
                int code = ManufacturerID != 0 ? ManufacturerID : ModuleID >> 16;
                return m_API.Manufactures.FirstOrDefault(m => m.Code == code) ?? new Common.Manufacturer { Code = code, Name = "" };
            }
        }

        /// <summary>
        /// The running instances of this module.
        /// </summary>
        public RunningModules RunningModules
        {
            get { return new RunningModules(m_API.RunningModules.Where(r => r.ModuleID == ModuleID)); }
        }

        /// <summary>
        /// Starts the module for the current patient, with an action to open (or none) and the
        /// caller's own command line argument.
        /// </summary>
        public void LaunchWithAction(Action action, string customCmdLineArg)
        {
            Launch(action == null ? (int?)null : action.ID, null, false, customCmdLineArg);
        }

        public void LaunchWithPrintAction(Action action)
        {
            Launch(action.ID, null, true, null);
        }

        /// <summary>
        /// Prints the whole group the action belongs to.
        /// </summary>
        public void LaunchWithPrintActionGroup(Action action)
        {
            Launch(action.ID, action.ActionGroup, true, null);
        }

        private void Launch(int? actionID, DateTime? actionGroup, bool print, string customCmdLineArg)
        {
            List<RunningModule> running = m_API.RunningModules;
            if (running.Any(r => r.ModuleID == ModuleID))
                throw new Noah_E_Module_Already_LaunchedException(ModuleID);
            if (running.Any(r => r.ModuleCategory == Category && r.ModuleID != ModuleID))
                throw new Noah_E_Module_OfSameType_Already_LaunchedException(ModuleID);

            ProcessStartInfo psi = new ProcessStartInfo(Path, MakeCommandLine(new CmdLineModuleAPI(ModuleID, actionID, null, null, actionGroup, print ? true : (bool?)null, customCmdLineArg)));
            psi.WorkingDirectory = System.IO.Path.GetDirectoryName(Path);
            psi.UseShellExecute = false;
            Process.Start(psi);
        }

        /// <summary>
        /// The command line the Module API reads: "-NoahModuleAPI Module=7 Action=12 Print=True",
        /// the caller's argument last.
        /// </summary>
        internal static string MakeCommandLine(CmdLineModuleAPI c)
        {
            return c.ToString();
        }
    }

    public class Modules : List<Module>
    {
        public Modules()
        {
        }

        internal Modules(IEnumerable<Module> modules)
            : base(modules)
        {
        }

        public Module Item(int index)
        {
            return this[index];
        }

        /// <summary>
        /// Starts the installer for modules of the previous NOAH generation (InstallNoah2Module.exe
        /// in the NOAH installation folder).
        /// </summary>
        public void InstallNoah2Module()
        {
            Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallNoah2Module.exe"));
        }
    }

    /// <summary>
    /// A module that may open the actions of another module (CanReplaceModuleID).
    /// </summary>
    public class ModuleAlias
    {
        public int ModuleID { get; set; }
        public int CanReplaceModuleID { get; set; }
    }

    public class RunningModule
    {
        internal RunningModule(IRunningModuleDescr r)
        {
            ModuleID = r.ModuleID;
            ModuleName = r.ModuleName;
            ModuleCategory = r.ModuleCategory;
            IsPrintHandler = r.IsPrintHandler;
        }

        public int ModuleID { get; private set; }
        public string ModuleName { get; private set; }
        public int ModuleCategory { get; private set; }
        public bool IsPrintHandler { get; private set; }
    }

    public class RunningModules : List<RunningModule>
    {
        internal RunningModules(IEnumerable<RunningModule> modules)
            : base(modules)
        {
        }
    }

    /// <summary>
    /// An installed action converter (data type, from format, to format).
    /// </summary>
    public class ActionConverter
    {
        public short DataType { get; set; }
        public short FromDataFmt { get; set; }
        public short ToDataFmt { get; set; }
    }
}
