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
    /// Implements IDisposable and holds a client connection in _theClient and
    /// _noahClientConnection, so callers should wrap it in a using block.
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
        private INoahClient _theClient;
        private NoahClientConnect _noahClientConnection;
        /// <summary>
        /// The instance id
        /// </summary>
        int _instanceId = 0;

        #endregion

        #region actionconverter
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so stack traces and log4net caller
        /// location show it by name even in optimized builds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterActionConverter(string path, short dataType, short fromDataFmt, short toDataFmt, bool validateFlag)
        {
            return true;
        }
        #endregion

        #region modules
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterModule(RegistrationData regData)
        {
            return true;
        }
        #endregion

        #region helpers
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Connect()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Disconnect()
        {
        }
        #endregion

        #region actionconverter
        /// <summary>
        /// Takes no path, unlike RegisterActionConverter. A converter is identified here only by
        /// its data type and its from and to formats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UnRegisterActionConverter(short dataType, short fromDataFmt, short toDataFmt, bool validateFlag)
        {
            return true;
        }
        #endregion

        #region module
        /// <summary>
        /// These ids are int, but ModuleAlias stores short ids, so an alias can only hold ids from
        /// -32768 to 32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UnRegisterModule(int manufacturerId, int manufacturerModuleId)
        {
            return true;
        }
        #endregion
        /// <summary>
        /// Represents the type of data, and the
        /// standard format of this data type
        /// </summary>
        public class DataType
        {
            /// <summary>
            /// Codes are short, so callers must narrow larger values themselves. An unchecked cast
            /// wraps, so 40000 becomes -25536.
            /// </summary>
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
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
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
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }

        /// <summary>
        /// Represents the transmission protocol, and the respective data types
        /// </summary>
        public class Protocol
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
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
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
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }

        /// <summary>
        /// Represent alias name of manufacturer and model
        /// </summary>
        public class ModuleAlias
        {
            short _manufacturerId;
            short _modelId;

            /// <summary>
            /// Manufacturer's alias id
            /// </summary>
            public short ManufacturerId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return 0; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { }
            }

            /// <summary>
            /// Model's alias id
            /// </summary>
            public short ModuleId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return 0; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { }
            }
        }
        #region IDisposable Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Derived classes override this overload, not Dispose(). Managed members such as
        /// _theClient should only be touched when disposing is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
