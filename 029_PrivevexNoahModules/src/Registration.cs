/*
 * Registers and unregisters action converters and modules with the NOAH client. Each public method
 * wraps one client call in a lambda and passes it to Call. Call connects on first use, runs the
 * lambda, and turns any exception into a logged false. Connect sets the client and instance id,
 * and every later call shares them until Dispose disconnects and clears them. The nested DataType,
 * Protocol and ModuleAlias classes carry registration details and expose them through the client's
 * interfaces.
 */
using Privevex.Noah.ClientIF;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IMCLauncher;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// An instance holds at most one client connection at a time, so a caller that is finished
    /// should dispose it to let Disconnect release the instance id.
    /// </summary>
    public class Registration : IDisposable
    {
        #region constants
        /// <summary>
        /// Engine type server
        /// </summary>
        private readonly string _ens = EngineTypeServer.ToString();
        /// <summary>
        /// Log type server
        /// </summary>
        private readonly string _lns = LogTypeServer.ToString();
        #endregion
        #region fields
        /// <summary>
        /// Log the messages from this instance
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Stays null until the first Call connects. Connect treats non-null as "already
        /// connected", and Disconnect sets it back to null so that a later call connects again.
        /// </summary>
        private INoahClient _theClient;
        /// <summary>
        /// Kept so that Disconnect releases the instance id through the same connection object that
        /// obtained it.
        /// </summary>
        private NoahClientConnect _noahClientConnection;
        /// <summary>
        /// The instance id
        /// </summary>
        int _instanceId = 0;

        #endregion

        #region actionconverter
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterActionConverter(string path, short dataType, short fromDataFmt, short toDataFmt, bool validateFlag)
        {
            // The lambda reads _theClient and _instanceId only when Call runs it, which is after
            // Connect has set them. The converter is always registered under NOAH4.
            return Call(() => _theClient.RegisterActionConverter(_instanceId, NoahVersionType.NOAH4, path, dataType, fromDataFmt, toDataFmt, validateFlag));
        }
        #endregion

        #region modules
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterModule(RegistrationData regData)
        {
            // If regData is null, the dereference throws inside the lambda, Call catches it and
            // the method returns false. Each list is converted element by element into a new list
            // of the client's interface type. A null list stays null through ?. instead of
            // throwing.
            return Call(() => _theClient.RegisterModule(_instanceId, regData.ManufacturerId, regData.ManufacturerModuleId, regData.ModuleName, regData.ModuleCategory,
                regData.ExePath, regData.ButtonDLLPath, regData.HelpPath, regData.PrintHandler, regData.Show,
                regData.ActionMake?.ConvertAll(d => (IDataDescr)d), regData.ActionShow?.ConvertAll(d => (IDataDescr)d), regData.Protocols?.ConvertAll(p => (IProtocol)p),
                regData.ModuleAliases?.ConvertAll(a => (IManufacModulIds)a), regData.IMCServer, regData.UninstallCmd));
        }
        #endregion

        #region helpers
        /// <summary>
        /// Makes the call over the connection (made by the first call); false when that fails (the
        /// error is logged).
        /// </summary>
        private bool Call(System.Action body, [CallerMemberName] string name = null)
        {
            // Connect sits inside the try, so a failed connection also ends in a logged false
            // rather than an exception reaching the caller.
            try
            {
                Connect();
                body();
                return true;
            }
            catch (Exception e)
            {
                // CallerMemberName supplies the public method's name, so a failure logs as, for
                // example, "Registration.RegisterModule: " followed by the full exception text.
                log.ErrorFormat("Registration.{0}: {1}", name, e);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Connect()
        {
            // Once connected, later calls reuse the connection. If the Connect call below throws,
            // _theClient stays null and the next Call tries again with a fresh NoahClientConnect.
            if (_theClient != null)
                return;
            _noahClientConnection = new NoahClientConnect();
            // The server returns the instance id through the out parameter, and every client call
            // and the disconnect pass it back.
            _theClient = _noahClientConnection.Connect(null, NoahAppType.USER5, out _instanceId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Disconnect()
        {
            // Before any successful connect, or on a second call, this only clears the fields and
            // does not contact the client.
            if (_theClient != null)
                _noahClientConnection.Disconnect(_instanceId);
            _theClient = null;
            _noahClientConnection = null;
        }
        #endregion

        #region actionconverter
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UnRegisterActionConverter(short dataType, short fromDataFmt, short toDataFmt, bool validateFlag)
        {
            // The converter is identified by data type, the two formats and the flag; no path is
            // given here.
            return Call(() => _theClient.UnregisterActionConverter(_instanceId, dataType, fromDataFmt, toDataFmt, validateFlag));
        }
        #endregion

        #region module
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UnRegisterModule(int manufacturerId, int manufacturerModuleId)
        {
            // The module is identified by the manufacturer id together with the manufacturer's
            // module id.
            return Call(() => _theClient.UnRegisterModule(_instanceId, manufacturerId, manufacturerModuleId));
        }
        #endregion
        /// <summary>
        /// Represents the type of data, and the
        /// standard format of this data type
        /// </summary>
        public class DataType : IDataDescr
        {
            short _dataTypeCode = 0;
            short _dataFmtStd = 0;

            /// <summary>
            /// The datatype code, identifies the data
            /// </summary>
            public short DataTypeCode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _dataTypeCode;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _dataTypeCode = value;
                }
            }

            /// <summary>
            /// The standard format of the data
            /// </summary>
            public short DataFmtStd
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _dataFmtStd;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _dataFmtStd = value;
                }
            }

            short IDataDescr.Code { get { return _dataTypeCode; } }
            /// <summary>
            /// Each read builds a new one-element array, so the client always sees exactly the
            /// standard format as the only format.
            /// </summary>
            short[] IDataDescr.Formats { get { return new short[] { _dataFmtStd }; } }
        }

        /// <summary>
        /// Represents the transmission protocol, and the respective data types
        /// </summary>
        public class Protocol : IProtocol
        {
            List<DataType> _dataTypes;
            short _code = 0;

            /// <summary>
            /// Supported data types for this protocol
            /// </summary>
            public List<DataType> DataTypes
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _dataTypes;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _dataTypes = value;
                }
            }

            /// <summary>
            /// The protocol code, identifies the used protocol
            /// </summary>
            public short Code
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return _code;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _code = value;
                }
            }

            /// <summary>
            /// Builds a new list on each call, returns null while DataTypes is unset, and does not
            /// use the instance id.
            /// </summary>
            List<IDataDescr> IProtocol.DataTypes(int InstanceID) { return _dataTypes?.ConvertAll(d => (IDataDescr)d); }
            short IProtocol.Code(int InstanceID) { return _code; }
        }

        /// <summary>
        /// Represent alias name of manufacturer and model
        /// </summary>
        public class ModuleAlias : IManufacModulIds
        {
            short _manufacturerId;
            short _modelId;

            /// <summary>
            /// Manufacturer's alias id
            /// </summary>
            public short ManufacturerId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _manufacturerId; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _manufacturerId = value; }
            }

            /// <summary>
            /// Model's alias id
            /// </summary>
            public short ModuleId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _modelId; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _modelId = value; }
            }

            /// <summary>
            /// The short ids are widened to int to match the interface.
            /// </summary>
            int IManufacModulIds.ManufactId { get { return _manufacturerId; } }
            int IManufacModulIds.ModulId { get { return _modelId; } }
        }
        #region IDisposable Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Dispose(true) disconnects. No finalizer is shown, so the disposing == false path
            // does nothing here.
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Disconnect();
        }

        #endregion
    }
}
