/*
 * Exposes server objects (protocols, data types, manufacturers, module categories and modules) to
 * COM clients through read-only proxy classes. Each proxy keeps the wrapped object and an
 * IProxyInternal main proxy. ProtocolProxy and ModuleProxy.ManufacturerName pass the main proxy's
 * InstanceID with every server call. ModuleProxy wraps each of its protocols in a new
 * ProtocolProxy that shares its own main proxy, and it flattens descriptor lists into plain code
 * arrays for COM callers. ModuleProxy.ProgID falls back to a COM registration lookup through ole32
 * when the module record has no ProgID.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Privevex.Noah;
using Privevex.Noah.ClientIF;

// The server's global objects (manufacturers, data types, module categories) the proxies below wrap.
using IDataType = NoahDataInterfaces.IDataType;
using IManufacture = NoahDataInterfaces.IManufacturer;
using IModuleCategory = NoahDataInterfaces.IModuleCategory;

namespace NOAHClientProxy
{
    /// <summary>
    /// Wraps one protocol. Its values are not stored here: each property read goes back to the
    /// protocol with the main proxy's InstanceID, so two reads can see different server state.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A71E0AC9-1DD0-41fa-9A30-4E701FAADD6B")]
    public class ProtocolProxy : IProtocolEx, IDataDescr
    {
        private IProtocol m_Protocol = null;
        private IProxyInternal m_MainProxy = null;


        /// <summary>
        /// Leaves both fields null, and every member below reads through them.
        /// </summary>
        public ProtocolProxy()
        {
        }

        /// <summary>
        /// Takes the wrapped protocol and the owning proxy, whose instance the protocol's calls name.
        /// </summary>
        public ProtocolProxy(IProtocol protocol, IProxyInternal mainProxy)
        {
            m_Protocol = protocol;
            m_MainProxy = mainProxy;
        }



        #region IDataDescr メンバ

        /// <summary>
        /// The codes of the data types the protocol carries; null when it names none.
        /// </summary>
        public short[] DataTypes
        {
            get
            {
                // Each read asks the server again and keeps only each descriptor's Code. For
                // example, descriptors with codes 3 and 7 give {3, 7}. A null list stays null
                // here, while ModuleProxy turns null lists into empty arrays.
                List<IDataDescr> types = m_Protocol.DataTypes(m_MainProxy.InstanceID);
                return types == null ? null : types.Select(t => t.Code).ToArray();
            }
        }

        public short Code
        {
            // Reads the code from the server on every access, scoped by the main proxy's
            // InstanceID.
            get { return m_Protocol.Code(m_MainProxy.InstanceID); }
        }

        /// <summary>
        /// Through IDataDescr, Formats reports the same data-type codes as DataTypes and triggers
        /// the same server call, so a caller using either name gets the same answer.
        /// </summary>
        short[] IDataDescr.Formats
        {
            get { return DataTypes; }
        }

        #endregion
    }

    /// <summary>
    /// データ型に関する情報アクセス用クラス
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3620E88B-DA94-412f-B57C-8008F221A043")]
    [ComVisible(true)]
    public class DataTypeProxy : IDataTypeEx
    {

        /// <summary>
        /// Both fields are set once by the two-argument constructor and never reassigned.
        /// </summary>
        private readonly IDataType m_DataType;
        private readonly IProxyInternal m_MainProxy;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataTypeProxy()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataType">データ型の情報クラス</param>
        public DataTypeProxy(IDataType dataType, IProxyInternal mainProxy)
        {
            m_DataType = dataType;
            m_MainProxy = mainProxy;
        }

        /// <summary>
        /// データ型のコード (IDataDescr の実装)
        /// </summary>
        public short Code
        {
            get { return m_DataType.Code; }
        }

        /// <summary>
        /// 対応するブリット形式のコード一覧 (IDataDescr の実装)
        /// </summary>
        public short[] Formats
        {
            // Hands on the wrapped object's array reference without making a copy of its own.
            get { return m_DataType.Formats; }
        }
    }

    /// <summary>
    /// モジュールメーカーを表します。
    /// </summary>
    [ComVisible(true)]
    [Guid("C686FDBC-0864-449a-9542-EE7CF266578F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ManufacturerProxy : IManufacturerEx
    {
        private IManufacture m_Manufacturer;
        private IProxyInternal m_MainProxy;


        public ManufacturerProxy()
        {
        }

        public ManufacturerProxy(IManufacture manufacturer, IProxyInternal mainProxy)
        {
            m_Manufacturer = manufacturer;
            m_MainProxy = mainProxy;
        }




        #region IDataDescr メンバ

        public short Code
        {
            get
            {
                // If the wrapped code's type is wider than short, the default unchecked cast wraps
                // out-of-range values. For example, 40000 becomes -25536.
                return (short)m_Manufacturer.Code;
            }
        }

        #endregion

        #region IManufacturer メンバ

        public string Name
        {
            get
            {
                return m_Manufacturer.Name;
            }
        }
        #endregion
    }

    #region ModuleCategoryProxy

    /// <summary>
    /// Wraps one module category and reads its name, code and cardinality from it on every access.
    /// </summary>
    [ComVisible(true)]
    [Guid("1A6D132D-D1D1-4311-8F07-53E230B9ED25")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ModuleCategoryProxy : IModuleCategoryEx
    {
        private readonly IModuleCategory m_ModuleCategory;
        private readonly IProxyInternal m_MainProxy;


        public ModuleCategoryProxy()
        {
        }

        public ModuleCategoryProxy(IModuleCategory moduleCategory, IProxyInternal mainProxy)
        {
            m_ModuleCategory = moduleCategory;
            m_MainProxy = mainProxy;
        }

        #region IModuleCategory メンバ

        public string Name
        {
            get
            {
                return m_ModuleCategory.Name;
            }
        }

        public int ID
        {
            get
            {
                // The category's Code is what COM callers see as ID.
                return m_ModuleCategory.Code;
            }
        }

        /// <summary>
        /// How many modules of the category may run at once.
        /// </summary>
        public int Cardinality
        {
            get
            {
                return m_ModuleCategory.Cardinality;
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// モジュールの情報アクセス用クラス
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("D1ECA4D9-7FD7-4a4c-8EC9-751CF58B1FE7")]
    public class ModuleProxy : IModuleEx
    {
        /// <summary>
        /// Wraps one module. Most members read straight through to it; the members that build
        /// arrays or look up names are commented where they do so.
        /// </summary>
        private IModule m_Module;
        private IProxyInternal m_MainProxy;

        /// <summary>
        /// CLSID から ProgID を取得する
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int ProgIDFromCLSID([In] ref Guid clsid,
                [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);

        /// <summary>
        /// GUID 文字列から GUID 構造体を取得する
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int IIDFromString(
                        [MarshalAs(UnmanagedType.LPWStr)]string lpsz,
                        out Guid lpiid);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModuleProxy()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="module">モジュールの情報クラス</param>
        public ModuleProxy(IModule module, IProxyInternal mainProxy)
        {
            m_Module = module;
            m_MainProxy = mainProxy;
        }


        #region IModule メンバ

        /// <summary>
        /// モジュールカテゴリを取得します。
        /// </summary>
        public int ModuleCategory
        {
            get { return m_Module.Category; }
        }

        /// <summary>
        /// モジュールの識別子を取得します。
        /// </summary>
        public int moduleIDx
        {
            get { return m_Module.ModuleId; }
        }

        /// <summary>
        /// モジュール名を取得します。
        /// </summary>
        public string ModuleName
        {
            get { return m_Module.Name; }
        }

        /// <summary>
        /// モジュールの起動に使われる DLL のパスを取得します。
        /// </summary>
        public string ButtonDLLPath
        {
            get { return m_Module.LogoDllPath; }
        }

        /// <summary>
        /// モジュールの提供する通信プロトコルを取得します。
        /// </summary>
        public List<IDataDescr> ProtocolsList
        {
            // A null protocol list becomes an empty list, so callers never get null. Every read
            // builds new ProtocolProxy objects, each sharing this module's main proxy.
            get { return (m_Module.Protocols ?? new List<IProtocol>()).Select(p => (IDataDescr)new ProtocolProxy(p, m_MainProxy)).ToList(); }
        }

        /// <summary>
        /// モジュールの提供する通信プロトコルを配列で取得します。
        /// </summary>
        /// <param name="protocols">通信プロトコル</param>
        public void GetProtocols(out Array protocols)
        {
            // Follows the same path as ProtocolsList, but the elements are typed object, so the
            // out Array is an object[] of ProtocolProxy instances. A module with no protocols
            // yields an empty array.
            protocols = (m_Module.Protocols ?? new List<IProtocol>()).Select(p => (object)new ProtocolProxy(p, m_MainProxy)).ToArray();
        }

        /// <summary>
        /// モジュールがユーザ向けかどうか示す値を取得します。
        /// </summary>
        public bool Show
        {
            get { return m_Module.Show; }
        }

        /// <summary>
        /// アクションを取得します。
        /// </summary>
        public List<IDataDescr> ActionMakeList
        {
            // Returns the module's list as it is, null included. Only the ActionMake array below
            // replaces null.
            get { return m_Module.ActionMake; }
        }

        /// <summary>
        /// 表示系アクションを取得します。
        /// </summary>
        public List<IDataDescr> ActionShowList
        {
            // Like ActionMakeList, this passes null through unchanged.
            get { return m_Module.ActionShow; }
        }

        /// <summary>
        /// アクションを配列で取得します。
        /// </summary>
        public short[] ActionMake
        {
            // Reduces the list to its codes. Descriptors with codes 1 and 4 give {1, 4}, and a
            // null list gives an empty array.
            get { return (ActionMakeList ?? new List<IDataDescr>()).Select(d => d.Code).ToArray(); }
        }

        /// <summary>
        /// 表示系アクションを配列で取得します。
        /// </summary>
        public short[] ActionShow
        {
            // Follows the same mapping as ActionMake, applied to the display actions.
            get { return (ActionShowList ?? new List<IDataDescr>()).Select(d => d.Code).ToArray(); }
        }

        /// <summary>
        /// モジュールの関連モジュール識別子を取得します。
        /// The registration holds them as the modules this one may stand in for (its aliases).
        /// </summary>
        public int[] SubSelect
        {
            // Takes the ModulId of each alias in order. Aliases with ModulId 12 and 15 give {12,
            // 15}; no alias list gives an empty array.
            get { return (m_Module.ModuleAliases ?? new List<IManufacModulIds>()).Select(a => a.ModulId).ToArray(); }
        }

        /// <summary>
        /// CLSIDを取得します。
        /// </summary>
        public string CLSID
        {
            get { return m_Module.ClassId; }
        }

        /// <summary>
        /// モジュールのパスを取得します。
        /// </summary>
        public string Path
        {
            get { return m_Module.Path; }
        }

        /// <summary>
        /// ProgIDを取得します。
        /// </summary>
        public string ProgID
        {
            get
            {
                // A module registered by CLSID alone gets its ProgID from the COM registration.
                string progID = m_Module.ProgId;
                Guid clsid;
                // The lookup runs only when the stored ProgId is null or empty and a ClassId
                // exists. Otherwise the stored value, empty or not, is returned as it is.
                if (String.IsNullOrEmpty(progID) && !String.IsNullOrEmpty(m_Module.ClassId))
                {
                    try
                    {
                        // Both ole32 calls return an HRESULT where 0 means success. Because of the
                        // short-circuit, ProgIDFromCLSID runs only after the ClassId string parses
                        // into a Guid. A nonzero result from either call sets progID to null, so
                        // an unregistered CLSID reads as null rather than an empty string.
                        if (IIDFromString(m_Module.ClassId, out clsid) != 0 || ProgIDFromCLSID(ref clsid, out progID) != 0)
                            progID = null;
                    }
                    catch (Exception e)
                    {
                        // The exception is logged at info level and swallowed, so reading ProgID
                        // does not throw from the lookup.
                        NoahClientProxy.Log.InfoFormat("ModuleProxy.ProgID: no COM registration to read ({0})", e.Message);
                    }
                }
                return progID;
            }
        }

        /// <summary>
        /// ヘルプパスを取得します。
        /// </summary>
        public string HelpPath
        {
            get { return m_Module.HelpPath; }
        }

        /// <summary>
        /// 導入日を取得します。
        /// </summary>
        public DateTime InstalledDate
        {
            // Reads nothing from the module and always returns DateTime's default value,
            // DateTime.MinValue.
            get { return new DateTime(); }
        }

        /// <summary>
        /// IMCサーバパスを取得します
        /// </summary>
        public string IMCServer
        {
            get { return m_Module.IMCServer; }
        }

        /// <summary>
        /// アンインストールコマンドを取得します。
        /// </summary>
        public string UninstallCmd
        {
            get { return m_Module.UninstallCmd; }
        }

        /// <summary>
        /// 印刷プログラムを取得します
        /// </summary>
        public string PrintHandler
        {
            get { return m_Module.PrintHandler; }
        }

        /// <summary>
        /// メーカーIDを取得します
        /// </summary>
        public short ManufacturerID
        {
            // Uses the same narrowing cast to short as ManufacturerProxy.Code, so an ID outside
            // the short range wraps.
            get { return (short)m_Module.ManufacturerID; }
        }

        /// <summary>
        /// メーカー名を取得します
        /// </summary>
        public string ManufacturerName
        {
            get
            {
                // Each read fetches the full manufacturer list for this instance and takes the
                // first entry whose Code equals the module's ManufacturerID. The comparison uses
                // the un-narrowed ID. For example, ID 5 against codes 2 and 5 picks the second
                // entry. A null list counts as empty.
                NoahDataInterfaces.IManufacturer m = (m_MainProxy.GetClientIF().GetManufacturers(m_MainProxy.InstanceID) ?? new NoahDataInterfaces.IManufacturer[0]).FirstOrDefault(x => x.Code == m_Module.ManufacturerID);
                // Returns null when no manufacturer matches, rather than throwing.
                return m == null ? null : m.Name;
            }
        }

        #endregion
    }
}
