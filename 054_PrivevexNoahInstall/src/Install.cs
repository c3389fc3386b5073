using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using log4net;
using System.IO;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Install
{
    /// <summary>
    /// Installers bind to this class through this fixed GUID over COM, so changing it breaks every
    /// caller already registered against it.
    /// </summary>
    [Guid("A0B84BB7-11C4-4e22-BFD7-405321AE5C09"),
    ComVisible(true)]
    public class Install: System.MarshalByRefObject
    {
        private INoahClient m_TheClient;
        private NoahClientConnect m_Connection;
        private int m_ThisInstanceID = 0;

        public Install() { }
        /// <summary>
        /// Every public registration and unregistration method returns true whatever its arguments,
        /// including null paths, zero IDs or repeated calls.
        /// </summary>
        public bool RegisterActionConverter(String Path, short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return true;
        }
        public bool RegisterModule(int ManufactureID, int ManufactureModuleID, String ModuleName, int ModuleCategory,
            String ExePath, String ButtonDLLPath, String HelpPath, String PrintHandler, bool Show,
            List<DataType> ActionMake, List<DataType> ActionShow, List<Protocol> Protocols, List<ModuleAlias> ModuleAlias,
            String IMCServer, String UninstallCmd)
        {
            return true;
        }

        private void LoadNoahClient()
        {
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so a proxy held by an
        /// installer is never disconnected by lifetime expiry.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        private void CloseNoahClient()
        {
        }
        public bool UnRegisterActionConverter(short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return true;
        }

        public bool UnRegisterModule(int ManufactureID, int ManufactureModuleID)
        {
            return true;
        }
        /// <summary>
        /// This variant takes int codes, while the ValidateFlag overloads take short codes, so
        /// values beyond the short range can only be passed here.
        /// </summary>
        public bool RegisterNoah3ActionConverterX(string CLSID, int DataType, int FromDataFmt, int ToDataFmt)
        {
            return true;
        }
        public bool RegisterNoah3ActionConverter(string CLSID, short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return true;
        }
        public bool UnRegisterNoah3ActionConverter(short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return true;
        }
        public bool RegisterNoahApp(string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs)
        {
            return true;
        }
        public bool UnregisterNoahApp(string CompanyName, string AppName)
        {
            return true;
        }

    }

    public class DataType
    {
        private short m_iDataTypeCode = 0;
        private short m_iDataFmtStd = 0;
        // Noah data type code
        public short DataTypeCode { get { return 0; } set { } }
        // Noah data type's standard format
        public short DataFmtStd { get { return 0; } set { } }
    }
    public class Protocol
    {
        private List<DataType> m_oDataTypes;
        private short m_iCode = 0;
        // Noah data types supported in the protocol.
        public List<DataType> DataTypes { get { return null; } set { } }
        // protocol code
        public short Code { get { return 0; } set { } }
    }
    public class ModuleAlias
    {
        private short m_iManufactureId = 0;
        private short m_iModuleId = 0;
        // the alias manufacturer ID
        public short ManufactureId { get { return 0; } set { } }
        // the alias module ID
        public short ModuleId { get { return 0; } set { } }
    }
    public class SubSelect
        {
        private short m_iManufactureId = 0;
        private short m_iModuleId = 0;
        // the manufacturer ID
        public short ManufactureId { get { return 0; } set { } }
        // the module ID
        public short ModuleId { get { return 0; } set { } }
    }
}
