/*
 * Exposes a COM-visible facade for registering and unregistering modules, action converters and
 * apps with a NOAH client. Each public method hands a lambda to Call, which opens a fresh
 * connection, runs the lambda against the connected client, logs any exception and disconnects in
 * a finally block, so no connection outlives one call. The client, connection and instance ID
 * fields are set by LoadNoahClient and cleared by CloseNoahClient, so each call relies on running
 * alone on its instance. DataType, Protocol and ModuleAlias are serializable holders that adapt
 * themselves to the client's descriptor interfaces.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using log4net;
using System.IO;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Install
{
    /// <summary>
    /// The fixed Guid gives COM callers a stable class identity, and deriving from
    /// MarshalByRefObject lets the object be used by reference across application domains.
    /// </summary>
    [Guid("A0B84BB7-11C4-4e22-BFD7-405321AE5C09"),
    ComVisible(true)]
    public class Install: System.MarshalByRefObject
    {
        private INoahClient m_TheClient;
        private NoahClientConnect m_Connection;
        /// <summary>
        /// Filled by the out parameter of Connect and passed to every client call and to
        /// Disconnect; it stays at its last value after a disconnect.
        /// </summary>
        private int m_ThisInstanceID = 0;
        private static readonly ILog log = LogManager.GetLogger(typeof(Install));

        public Install() { }
        /// <summary>
        /// Every public registration and unregistration method connects to the NOAH client, makes its
        /// call and disconnects; it returns false when any of that fails (the error is logged).
        /// </summary>
        public bool RegisterActionConverter(String Path, short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            // The version type is fixed to ALL, so callers cannot restrict the converter to one
            // NOAH version.
            return Call("RegisterActionConverter", () => m_TheClient.RegisterActionConverter(m_ThisInstanceID, NoahVersionType.ALL, Path, DataType, FromDataFmt, ToDataFmt, ValidateFlag));
        }
        public bool RegisterModule(int ManufactureID, int ManufactureModuleID, String ModuleName, int ModuleCategory,
            String ExePath, String ButtonDLLPath, String HelpPath, String PrintHandler, bool Show,
            List<DataType> ActionMake, List<DataType> ActionShow, List<Protocol> Protocols, List<ModuleAlias> ModuleAlias,
            String IMCServer, String UninstallCmd)
        {
            // Each list is converted to the client's interface type, and a null list stays null
            // through the null-conditional operator rather than becoming empty.
            return Call("RegisterModule", () => m_TheClient.RegisterModule(m_ThisInstanceID, ManufactureID, ManufactureModuleID, ModuleName, ModuleCategory,
                ExePath, ButtonDLLPath, HelpPath, PrintHandler, Show,
                ActionMake?.ConvertAll(d => (IDataDescr)d), ActionShow?.ConvertAll(d => (IDataDescr)d), Protocols?.ConvertAll(p => (IProtocol)p),
                ModuleAlias?.ConvertAll(a => (IManufacModulIds)a), IMCServer, UninstallCmd));
        }

        /// <summary>
        /// Wraps one client operation; returns true only when both connecting and the body complete
        /// without throwing.
        /// </summary>
        private bool Call(string Name, System.Action Body)
        {
            try
            {
                // Connecting happens inside the try, so a failed connection is logged and returns
                // false like a failed call.
                LoadNoahClient();
                Body();
                return true;
            }
            catch (Exception e)
            {
                // Formatting the exception itself logs its type, message and stack trace under the
                // operation's name.
                log.ErrorFormat("Install.{0}: {1}", Name, e);
                return false;
            }
            finally
            {
                CloseNoahClient();
            }
        }

        private void LoadNoahClient()
        {
            m_Connection = new NoahClientConnect();
            // Connects with a null first argument and the USER5 app type for every operation.
            m_TheClient = m_Connection.Connect(null, NoahAppType.USER5, out m_ThisInstanceID);
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so a remote proxy to this object is
        /// not released by lease timeout.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        private void CloseNoahClient()
        {
            // Disconnect is skipped when no client was obtained, as when Connect threw.
            if (m_TheClient != null)
                m_Connection.Disconnect(m_ThisInstanceID);
            // Clearing both fields makes the next call start from a new connection.
            m_TheClient = null;
            m_Connection = null;
        }
        public bool UnRegisterActionConverter(short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return Call("UnRegisterActionConverter", () => m_TheClient.UnregisterActionConverter(m_ThisInstanceID, DataType, FromDataFmt, ToDataFmt, ValidateFlag));
        }

        public bool UnRegisterModule(int ManufactureID, int ManufactureModuleID)
        {
            return Call("UnRegisterModule", () => m_TheClient.UnRegisterModule(m_ThisInstanceID, ManufactureID, ManufactureModuleID));
        }
        public bool RegisterNoah3ActionConverterX(string CLSID, int DataType, int FromDataFmt, int ToDataFmt)
        {
            // Takes int codes instead of short and always passes false as the validate flag.
            return Call("RegisterNoah3ActionConverterX", () => m_TheClient.RegisterNoah3ActionConverter(m_ThisInstanceID, CLSID, DataType, FromDataFmt, ToDataFmt, false));
        }
        public bool RegisterNoah3ActionConverter(string CLSID, short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return Call("RegisterNoah3ActionConverter", () => m_TheClient.RegisterNoah3ActionConverter(m_ThisInstanceID, CLSID, DataType, FromDataFmt, ToDataFmt, ValidateFlag));
        }
        public bool UnRegisterNoah3ActionConverter(short DataType, short FromDataFmt, short ToDataFmt, bool ValidateFlag)
        {
            return Call("UnRegisterNoah3ActionConverter", () => m_TheClient.UnRegisterNoah3ActionConverter(m_ThisInstanceID, DataType, FromDataFmt, ToDataFmt, ValidateFlag));
        }
        public bool RegisterNoahApp(string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs)
        {
            return Call("RegisterNoahApp", () => m_TheClient.RegisterNoahApp(m_ThisInstanceID, CompanyName, AppName, AppType, ExePath, ExeStartIn, CmdLineArgs));
        }
        public bool UnregisterNoahApp(string CompanyName, string AppName)
        {
            return Call("UnregisterNoahApp", () => m_TheClient.UnregisterNoahApp(m_ThisInstanceID, CompanyName, AppName));
        }

    }

    [Serializable]
    public class DataType : IDataDescr
    {
        private short m_iDataTypeCode = 0;
        private short m_iDataFmtStd = 0;
        // Noah data type code
        public short DataTypeCode { get { return m_iDataTypeCode; } set { m_iDataTypeCode = value; } }
        // Noah data type's standard format
        public short DataFmtStd { get { return m_iDataFmtStd; } set { m_iDataFmtStd = value; } }

        short IDataDescr.Code { get { return m_iDataTypeCode; } }
        /// <summary>
        /// Always reports exactly one format, the standard one, in a new array on each read.
        /// </summary>
        short[] IDataDescr.Formats { get { return new short[] { m_iDataFmtStd }; } }
    }
    [Serializable]
    public class Protocol : IProtocol
    {
        private List<DataType> m_oDataTypes;
        private short m_iCode = 0;
        // Noah data types supported in the protocol.
        public List<DataType> DataTypes { get { return m_oDataTypes; } set { m_oDataTypes = value; } }
        // protocol code
        public short Code { get { return m_iCode; } set { m_iCode = value; } }

        /// <summary>
        /// The instance ID is ignored; a null list yields null rather than an empty list.
        /// </summary>
        List<IDataDescr> IProtocol.DataTypes(int InstanceID) { return m_oDataTypes?.ConvertAll(d => (IDataDescr)d); }
        short IProtocol.Code(int InstanceID) { return m_iCode; }
    }
    [Serializable]
    public class ModuleAlias : IManufacModulIds
    {
        private short m_iManufactureId = 0;
        private short m_iModuleId = 0;
        // the alias manufacturer ID
        public short ManufactureId { get { return m_iManufactureId; } set { m_iManufactureId = value; } }
        // the alias module ID
        public short ModuleId { get { return m_iModuleId; } set { m_iModuleId = value; } }

        /// <summary>
        /// The short IDs widen to int without loss, as the interface expects.
        /// </summary>
        int IManufacModulIds.ManufactId { get { return m_iManufactureId; } }
        int IManufacModulIds.ModulId { get { return m_iModuleId; } }
    }
    /// <summary>
    /// Unlike the classes above, it is not marked serializable and implements no client interface.
    /// </summary>
    public class SubSelect
        {
        private short m_iManufactureId = 0;
        private short m_iModuleId = 0;
        // the manufacturer ID
        public short ManufactureId { get { return m_iManufactureId; } set { m_iManufactureId = value; } }
        // the module ID
        public short ModuleId { get { return m_iModuleId; } set { m_iModuleId = value; } }
    }
}
